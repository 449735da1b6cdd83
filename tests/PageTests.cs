/*
 * Tests that drive a Host through text commands such as open, wait, click, type, key and state,
 * then compare its Show() dump or state report with expected text. Flat, Titles and Open are
 * shared helpers that the other test classes pull in with using static. Test parallelization is
 * turned off for the whole assembly because the tests read and write shared static state, such as
 * TeamConfigPanel.pickingTeam, GameManager.instance and ModManager.instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PageTests
{
	/// <summary>
	/// The show output with its indentation taken off, one object a line.
	/// </summary>
	public static string Flat(string shown)
	{
		// Only the ends of each line are trimmed, so text inside a line keeps its spaces. Entries
		// therefore match as newline-joined blocks, as in "Title: \"RHIB\"\nPreview: ...".
		return string.Join("\n", shown.Split('\n').Select(l => l.Trim()));
	}

	/// <summary>
	/// The titles of the listed entries, in order; the page's own title is left out.
	/// </summary>
	public static IEnumerable<string> Titles(Host host)
	{
		// Substring(8) skips the seven characters of "Title: " and the opening quote, and Trim
		// then drops the closing quote, so `Title: "RHIB"` gives RHIB. "Slot Title:" lines do not
		// start with "Title: ", so they are not counted. Skip(1) drops the first match.
		return Flat(host.Show()).Split('\n').Where(l => l.StartsWith("Title: ")).Select(l => l.Substring(8).Trim('"')).Skip(1);
	}

	public static Host Open(string page)
	{
		Host host = new Host();
		// Each test gets a fresh Host and starts from the page it names.
		host.Run("open " + page);
		// Every test that uses this helper asserts only after this wait, including the check that
		// no LOADING text remains.
		host.Run("wait 2");
		return host;
	}

	[Fact]
	public void VehiclesListEverySlotWithItsVehiclesAndUnlockTheFilters()
	{
		Host host = Open("vehicles");
		string shown = Flat(host.Show());
		// Slots are counted through their text components named "Slot Title", so slots hidden from
		// the dump would still be counted here.
		Assert.Equal(14, host.menu.canvas.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Count(t => t.name == "Slot Title"));
		// The first slot is TRANSPORT BOAT, and its first entry, RHIB, starts out disabled for the
		// picking team.
		Assert.Contains("Slot Title: \"TRANSPORT BOAT\"\nContent: cells 160x120\nVehicle Entry(Clone)\nTitle: \"RHIB\"\nPreview: texture 512x512 #FFFFFF\nRarity: \"DISABLED\"", shown);
		Assert.Contains("Title: \"Flak Cannon\"", shown);
		Assert.DoesNotContain("LOADING", shown);
		// No entry shows a locked marker.
		Assert.DoesNotContain("locked", shown);
		// Copies of each vehicle stand in every other vehicle slot, hidden while not enabled there.
		Assert.Equal(11, host.menu.canvas.GetComponentsInChildren<VehicleEntryObject>(true).Count(e => e.CastedEntry.name == "Jeep"));
	}

	[Fact]
	public void WeaponsHaveASlotForEachTagAndACellForEachTagOfAWeapon()
	{
		Host host = Open("weapons");
		string shown = Flat(host.Show());
		// Pins the official tag order, which the slot titles below depend on.
		Assert.Equal(new[] { "RIFLE", "AUTOMATIC", "SNIPER", "PISTOL", "EXPLOSIVE", "ANTI TANK" }, WeaponManager.OFFICIAL_WEAPON_TAGS);
		Assert.Contains("Slot Title: \"SHOTGUN\"", shown);
		Assert.Contains("Slot Title: \"ANTI AIR\"", shown);
		// Stinger is counted twice because a weapon gets one cell for each of its tags.
		Assert.Equal(2, host.menu.canvas.GetComponentsInChildren<WeaponEntryObject>().Count(e => e.displayName == "Stinger"));
		Assert.Contains("Title: \"Scorpion Whip\"\nImage: image 256x128\nRarity: \"DISABLED\" #808080\nToggle: [off]\nStar: #FFFFFF\nPlayer Only: \"PLAYER ONLY\"", shown);
		// Only Scorpion Whip is marked as player only, so exactly one line of the dump may contain
		// that text.
		Assert.Single(shown.Split('\n'), l => l.Contains("PLAYER ONLY"));
	}

	[Fact]
	public void SkinsListDefaultFirstTintedInThePickingTeamsColour()
	{
		Host host = Open("skins");
		string shown = Flat(host.Show());
		// The tint is the dark colour of team 0, the default picking team, and the DEFAULT skin
		// comes before the other skins.
		Assert.Contains("Team Tint: " + Host.Hex(ColorScheme.interfaceColors[0].dark) + "\nContent: cells 160x120\nSkin Entry(Clone)\nTitle: \"DEFAULT\"\nImage: image 512x512\nSkin Entry(Clone)\nTitle: \"Desert Camo\"", shown);
		Assert.Contains("Title: \"Pilot\"\nImage: image 512x512", shown);
	}

	[Fact]
	public void MutatorsShowTheirDescriptionConfigButtonAndActiveToggles()
	{
		Host host = new Host();
		// Mirage is made active before the page opens, so its toggle should already read [on].
		GameManager.instance.gameInfo.activeMutators.Add(ModManager.instance.loadedMutators.Find(m => m.name == "Mirage"));
		// A mutator without a menu image, from a mod without a loaded icon.
		ModManager.instance.loadedMutators.Add(new MutatorEntryData { name = "Whiteout", description = "No one sees far.", sourceMod = new ModInformation("Bare Pack", 3003, null, null) });
		host.Run("open mutators");
		host.Run("wait 1");
		string shown = Flat(host.Show());
		Assert.Contains("Title: \"Low Gravity\"\nImage: image 256x256\nDescription: \"Everything falls slowly.\"\nToggle: [off]\nConfig", shown);
		Assert.Contains("Title: \"One Hit Kills\"\nImage: image 256x256\nDescription: \"Every hit is deadly.\"\nToggle: [off]\nMutator Entry(Clone)\nTitle: \"Jetpacks\"", shown);
		Assert.Contains("Title: \"Mirage\"\nImage: image 256x256\nDescription: \"Fake soldiers appear.\"\nToggle: [on]", shown);
		// Whiteout has no image, so its Image line is missing and Description directly follows
		// Title.
		Assert.Contains("Title: \"Whiteout\"\nDescription: \"No one sees far.\"", shown);
		// Entries count as loaded even when there is no image to load, as with Whiteout.
		Assert.All(host.menu.canvas.GetComponentsInChildren<MutatorEntryObject>(), e => Assert.True(e.hasLoadedImageAndData));
		// Six entries: the loaded mutators plus the added Whiteout.
		Assert.Equal(6, host.menu.canvas.GetComponentsInChildren<MutatorEntryObject>().Length);
	}

	[Fact]
	public void StatePrintsEachTeamsLoadoutAndTheMenu()
	{
		Host host = Open("vehicles");
		host.Run("click \"Paint RARE\"");
		host.Run("click Tank");
		string state = host.Run("state");
		// Only the first five lines are compared. The Rare paint, applied by clicking Tank, marks
		// team 0 dirty and lists the vehicle as "Tank: Tank Rare".
		Assert.Equal("page: vehicles\npicking team: 0\nteam 0 (dirty)\n  weapons: \n  vehicles: Tank: Tank Rare", string.Join("\n", state.Split('\n').Take(5)));
		// Nothing on the vehicles page changes the game config, so its dirty flag stays False.
		Assert.EndsWith("active mutators: \ngame config dirty: False", state);
	}

	[Fact]
	public void AContentChangeRebuildsThePickerWhenItIsNextEnabled()
	{
		// A mod filter is set on the skins page before the page is left, so the later check can
		// show whether the filter was reset.
		Host host = Open("skins");
		host.Run("open team");
		host.Run("open skins");
		host.Run("click Filter");
		host.Run("click MOD");
		host.Run("click Sky Pack");
		host.Run("open team");
		ModManager.instance.actorSkins.Add(new ActorSkin { name = "Arctic", sourceMod = ModManager.instance.actorSkins[0].sourceMod });
		// Raising contentVersion while the picker is closed signals that the content changed.
		// Reopening should then rebuild the list and reset the filter label to plain FILTER.
		ModManager.instance.contentVersion++;
		host.Run("open skins");
		host.Run("wait 1");
		Assert.Contains("Filter Label: \"FILTER\"", Flat(host.Show()));
		Assert.Contains("Title: \"Arctic\"", Flat(host.Show()));
		// Four skin entries, with the new Arctic among them.
		Assert.Equal(4, host.menu.canvas.GetComponentsInChildren<SkinEntryObject>().Length);
		host.Run("type Search Arc");
		// Search still works on the rebuilt list: "Arc" leaves only Arctic.
		Assert.Equal(new[] { "Arctic" }, Titles(host));
	}
}
