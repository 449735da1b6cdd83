using System.Collections.Generic;
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
	public enum WeaponSlot
	{
		Primary,
		Secondary,
		Gear,
		LargeGear
	}

	public class WeaponEntry : IPickerEntryData
	{
		public string name;

		public WeaponSlot slot;

		public List<string> tags = new List<string>();

		public RarityTier defaultTier;

		public RarityTier modifiedTier;

		public Sprite uiSprite;

		public bool usableByAi = true;

		public bool usableByAiAllowOverride;

		public ModInformation sourceMod;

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

	/// <summary>
	/// A group of the game's own weapons.
	/// </summary>
	public class WeaponSet
	{
		public List<WeaponEntry> weapons = new List<WeaponEntry>();
	}

	public static WeaponManager instance;

	/// <summary>
	/// Upper case; one picker slot per tag.
	/// </summary>
	public static List<string> OFFICIAL_WEAPON_TAGS = new List<string>();

	public List<WeaponSet> builtInWeapons = new List<WeaponSet>();

	/// <summary>
	/// Official and modded weapons.
	/// </summary>
	public List<WeaponEntry> allWeapons = new List<WeaponEntry>();

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Gathers the upper-case tags of the official weapons in the slot, adds those not yet in tags,
	/// gives the slot's tags back in slotTags and returns each tag's weapons.
	/// </summary>
	public static Dictionary<string, List<WeaponEntry>> GetWeaponTagDictionary(WeaponSlot slot, List<string> tags, out List<string> slotTags)
	{
		Dictionary<string, List<WeaponEntry>> weaponsByTag = new Dictionary<string, List<WeaponEntry>>();
		slotTags = new List<string>();
		foreach (WeaponEntry weapon in instance.allWeapons)
		{
			if (weapon.slot != slot || !weapon.IsOfficial())
			{
				continue;
			}
			foreach (string tag in weapon.tags)
			{
				string upperTag = tag.ToUpper();
				if (!weaponsByTag.ContainsKey(upperTag))
				{
					weaponsByTag.Add(upperTag, new List<WeaponEntry>());
					slotTags.Add(upperTag);
				}
				weaponsByTag[upperTag].Add(weapon);
				if (!tags.Contains(upperTag))
				{
					tags.Add(upperTag);
				}
			}
		}
		return weaponsByTag;
	}
}
