/*
 * One mutator as the pickers list it: name, description, image, source mod and its own
 * configuration. The entry answers the picker's questions through its source mod.
 */
using UnityEngine;

public class MutatorEntryData : IPickerEntryData
{
	public string name;

	public string description;

	public Texture2D menuImage;

	public ModInformation sourceMod;

	/// <summary>
	/// Each entry gets its own configuration, so fields added to one mutator never appear on
	/// another.
	/// </summary>
	public MutatorConfiguration configuration = new MutatorConfiguration();

	public string GetModTitle()
	{
		// This and `IsOfficial` read through `sourceMod`, so every entry needs a source mod.
		return sourceMod.title;
	}

	public ModInformation GetMod()
	{
		return sourceMod;
	}

	public string GetName()
	{
		return name;
	}

	public bool IsOfficial()
	{
		return sourceMod.isOfficialContent;
	}
}
