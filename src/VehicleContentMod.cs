/// <summary>
/// The mod content a custom vehicle was loaded from.
/// </summary>
public class VehicleContentMod
{
	private ModInformation sourceMod;

	public VehicleContentMod(ModInformation sourceMod)
	{
		this.sourceMod = sourceMod;
	}

	public ModInformation GetSourceMod()
	{
		return sourceMod;
	}
}
