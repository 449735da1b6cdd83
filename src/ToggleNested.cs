using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A header dropdown item whose click shows its nested dropdown instead of choosing the item.
/// </summary>
public class ToggleNested : Toggle
{
	public NestedButtonDropdown nestedDD;

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (eventData.button == PointerEventData.InputButton.Left && interactable)
		{
			nestedDD.Show();
		}
	}
}
