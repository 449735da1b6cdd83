/*
 * Picker data for one actor skin that copies the skin's name and source mod when given a skin. A
 * null skin leaves both unset, and callers may overwrite them.
 */
using UnityEngine;

public class SkinEntryData : IPickerEntryData
{
	public string name;

	public ModInformation sourceMod;

	public ActorSkin skin;

	public Texture2D texture;

	public SkinEntryData(ActorSkin skin)
	{
		this.skin = skin;
		if (skin != null)
		{
			name = skin.name;
			sourceMod = skin.sourceMod;
		}
	}

	public string GetModTitle()
	{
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
