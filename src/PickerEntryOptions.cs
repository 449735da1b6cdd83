using UnityEngine;
using UnityEngine.UI;

public class PickerEntryOptions : MonoBehaviour
{
	private PickerEntryObject currentEntry;

	public void Show(PickerEntryObject entryObj)
	{
		currentEntry = entryObj;
		RectTransform obj = (RectTransform)base.transform;
		obj.pivot = new Vector2(0f, 0f);
		obj.anchoredPosition = Vector2.zero;
		// A null camera suits a screen-space overlay canvas.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(obj, Input.mousePosition, null, out var localPoint);
		obj.anchoredPosition = localPoint;
		Vector3[] array = new Vector3[4];
		obj.GetWorldCorners(array);
		// If the menu would spill past the right screen edge, the pivot flips so it opens to the
		// left of the cursor.
		if (array[2].x > (float)Screen.width)
		{
			obj.pivot = new Vector2(1f, 0f);
		}
		obj.anchoredPosition = localPoint;
		base.gameObject.SetActive(value: true);
		// Any outside click hides the menu, and Hide removes that listener again.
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
		if (((Component)currentEntry).TryGetComponent<IHasRarityAndToggle>(out var component))
		{
			component.PaintAllInCategory();
		}
		Hide();
	}
}
