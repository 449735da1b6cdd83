/*
 * Context menu for one picker entry. It opens at the mouse and closes through a
 * BlockAndCheckClicks listener or after any action, which is forwarded to the entry it was opened
 * for.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickerEntryOptions : MonoBehaviour
{
	private PickerEntryObject currentEntry;

	public void Show(PickerEntryObject entryObj)
	{
		currentEntry = entryObj;
		RectTransform rectTransform = (RectTransform)base.transform;
		rectTransform.pivot = new Vector2(0f, 0f);
		// Zeroing first makes localPoint the offset that puts the bottom-left pivot on the cursor.
		rectTransform.anchoredPosition = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, null, out var localPoint);
		rectTransform.anchoredPosition = localPoint;
		Vector3[] corners = new Vector3[4];
		rectTransform.GetWorldCorners(corners);
		// World corners are compared with screen pixels, using a null camera as for an overlay
		// canvas. Overflowing the right edge flips the pivot so the menu opens leftward.
		if (corners[2].x > Screen.width)
		{
			rectTransform.pivot = new Vector2(1f, 0f);
		}
		// Reapplied so that the flipped pivot also lands on the cursor.
		rectTransform.anchoredPosition = localPoint;
		base.gameObject.SetActive(value: true);
		BlockAndCheckClicks.StartListener(Hide);
	}

	public void Hide()
	{
		BlockAndCheckClicks.StopListener(Hide);
		currentEntry = null;
		base.gameObject.SetActive(value: false);
	}

	public void CallFilterByAuthor()
	{
		currentEntry.FilterByAuthor();
		Hide();
	}

	public void CallFilterByMod()
	{
		currentEntry.FilterByMod();
		Hide();
	}

	public void CallPaintAllInTag()
	{
		// Only entries with an IHasRarityAndToggle component paint; the menu closes either way.
		if (currentEntry.TryGetComponent<IHasRarityAndToggle>(out var component))
		{
			component.PaintAllInCategory();
		}
		Hide();
	}
}
