using TMPro;

/// <summary>
/// A header dropdown whose list gets the picker's nested dropdowns each time it is shown.
/// </summary>
public class TMP_Dropdown_Nestable : TMP_Dropdown
{
	public UIPickerBase picker;

	public override void Show()
	{
		base.Show();
		picker.AddNestedFilterDropdowns();
	}
}
