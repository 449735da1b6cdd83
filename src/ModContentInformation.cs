/// <summary>
/// What a mod's loaded content holds besides its assets: here, its icon image.
/// </summary>
public class ModContentInformation
{
	public string iconImagePath;

	public ModContentInformation(string iconImagePath)
	{
		this.iconImagePath = iconImagePath;
	}

	public bool HasIconImage()
	{
		return !string.IsNullOrEmpty(iconImagePath);
	}
}
