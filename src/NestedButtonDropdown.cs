using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// A button dropdown shown from an item of a header dropdown, in place of choosing that item.
/// </summary>
public class NestedButtonDropdown : PointerEventDropdown
{
	public ToggleNested parentToggle;

	public void ClearOptions()
	{
		AddOptions(new List<string>());
	}

	public void AddOptions(List<string> options, UnityAction<string> actionToCall)
	{
		AddOptions(options, (index, eventData) => actionToCall(options[index]));
	}

	public void AddOptions(List<string> options, UnityAction<int> actionToCall)
	{
		AddOptions(options, (index, eventData) => actionToCall(index));
	}
}
