/// <summary>
/// What every picker entry's data can tell: its name and the mod it comes from.
/// </summary>
public interface IPickerEntryData
{
	string GetModTitle();

	ModInformation GetMod();

	string GetName();

	bool IsOfficial();
}
