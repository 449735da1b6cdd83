/*
 * Unit tests for the rules behind the picker pages, run on components directly without a Host:
 * loadout tiers, switching the picking team, grouping weapons by tag, and fuzzy search scoring.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void LoadoutAddSetsTierAddAgainChangesItRemoveTakesItOut()
	{
		var loadout = new PrefabLoadout();
		var jeep = GameObject.CreatePrefab("Jeep");
		Assert.False(loadout.IsAvailable(jeep, out _));

		// Adding a prefab makes it available at that tier.
		loadout.Add(jeep, RarityTier.Uncommon);
		Assert.True(loadout.IsAvailable(jeep, out RarityTier tier));
		Assert.Equal(RarityTier.Uncommon, tier);

		// Adding the same prefab again replaces its tier, so AllPrefabs still holds exactly one
		// prefab.
		loadout.Add(jeep, RarityTier.Rare);
		Assert.True(loadout.IsAvailable(jeep, out tier));
		Assert.Equal(RarityTier.Rare, tier);
		Assert.Single(loadout.AllPrefabs());

		// After Remove, the prefab is neither contained nor available, and the list is empty.
		loadout.Remove(jeep);
		Assert.False(loadout.Contains(jeep));
		Assert.False(loadout.IsAvailable(jeep, out _));
		Assert.Empty(loadout.AllPrefabs());
	}

	[Fact]
	public void SwitchTeamConfigAlternatesThePickingTeam()
	{
		// pickingTeam is static and shared with other tests, so it is reset before the toggling is
		// checked.
		TeamConfigPanel.pickingTeam = 0;
		var panel = new GameObject("Team").AddComponent<TeamConfigPanel>();
		panel.SwitchTeamConfig();
		Assert.Equal(1, TeamConfigPanel.pickingTeam);
		panel.SwitchTeamConfig();
		Assert.Equal(0, TeamConfigPanel.pickingTeam);
	}

	[Fact]
	public void WeaponTagDictionaryAddsOfficialUpperCaseTagsOnce()
	{
		var manager = new GameObject("Weapons").AddComponent<WeaponManager>();
		var official = ModInformation.OfficialContent;
		var mod = new ModInformation("Mod", 7, null, null);
		// Trace of the expected result. tags starts as [AUTO]. The official Primary weapons add
		// their tags in upper case, each only once, which gives RIFLE. Pistol is skipped because
		// it is Secondary. Laser comes from a mod, and its tag appears in neither list.
		manager.allWeapons.Add(new WeaponManager.WeaponEntry { name = "Rifle", slot = WeaponManager.WeaponSlot.Primary, tags = { "Rifle", "auto" }, sourceMod = official });
		manager.allWeapons.Add(new WeaponManager.WeaponEntry { name = "Carbine", slot = WeaponManager.WeaponSlot.Primary, tags = { "RIFLE" }, sourceMod = official });
		manager.allWeapons.Add(new WeaponManager.WeaponEntry { name = "Pistol", slot = WeaponManager.WeaponSlot.Secondary, tags = { "Pistol" }, sourceMod = official });
		manager.allWeapons.Add(new WeaponManager.WeaponEntry { name = "Laser", slot = WeaponManager.WeaponSlot.Primary, tags = { "Laser" }, sourceMod = mod });
		var tags = new List<string> { "AUTO" };

		var byTag = WeaponManager.GetWeaponTagDictionary(WeaponManager.WeaponSlot.Primary, tags, out List<string> slotTags);

		// Tags are appended to the caller's list, so the tag AUTO that was already there stays
		// first.
		Assert.Equal(new[] { "AUTO", "RIFLE" }, tags);
		// slotTags follows first appearance among the Primary weapons: RIFLE, from Rifle, before
		// AUTO.
		Assert.Equal(new[] { "RIFLE", "AUTO" }, slotTags);
		// "Rifle" and "RIFLE" fall under the same key, so both weapons are listed in insertion
		// order.
		Assert.Equal(new[] { "Rifle", "Carbine" }, byTag["RIFLE"].ConvertAll(w => w.name));
	}

	[Fact]
	public void FuzzySearchNeedsEveryLetterInOrderAndRanksWholeWordsHigher()
	{
		// "Knat" holds every letter of "tank" but not in order, so the score is 0. "Tank" lacks
		// the s of "tanks", so that score is 0 as well.
		Assert.Equal(0, FuzzySearch.GetScore("tank", "Knat"));
		Assert.Equal(0, FuzzySearch.GetScore("tanks", "Tank"));
		int whole = FuzzySearch.GetScore("tank", "Anti Tank Turret");
		// Every letter of "tank" appears in order but spread across the words, so the score is
		// positive, though lower than when the letters form one whole word.
		int scattered = FuzzySearch.GetScore("tank", "Transport Attack Nook");
		Assert.True(scattered > 0);
		Assert.True(whole > scattered, whole + " vs " + scattered);
	}
}
