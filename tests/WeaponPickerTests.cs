/*
 * Drives the weapons page through a scripted host with text commands such as click, drag, key,
 * type and wait. It then checks the per-team weapon lines of the "state" dump and the rendered
 * page text. Each test opens a fresh page with OpenWeapons and replays its setup commands in
 * order, so later assertions depend on the state that earlier commands leave behind.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static PageTests;

public class WeaponPickerTests
{
	/// <summary>
	/// Commands run in the given order; with none, the freshly opened page is returned as is.
	/// </summary>
	static Host OpenWeapons(params string[] commands)
	{
		Host host = Open("weapons");
		foreach (string command in commands)
		{
			host.Run(command);
		}
		return host;
	}

	static string Weapons(Host host, int team)
	{
		// Takes the team-th line starting with "  weapons", so team 0 is the first such line;
		// ElementAt throws if fewer lines exist.
		return host.Run("state").Split('\n').Where(l => l.StartsWith("  weapons")).ElementAt(team);
	}

	[Fact]
	public void PaintingAWeaponTurnsOnEveryCellOfItAndDisablingTurnsThemAllOff()
	{
		Host host = OpenWeapons("click Paint UNCOMMON", "click Rifle");
		Assert.Equal("  weapons: Rifle Uncommon", Weapons(host, 0));
		// The expected cell for a Rifle painted Uncommon and turned on, flagged with team 0's
		// normal interface colour.
		string cell = "Title: \"Rifle\"\nImage: image 256x128\nRarity: \"Uncommon\" #33CC4C\nToggle: [on]\nBorder: #33CC4C\nStar: #FFFFFF\nTeam Flag: " + Host.Hex(ColorScheme.interfaceColors[0].normal);
		string shown = Flat(host.Show());
		Assert.Contains("Slot Title: \"AUTOMATIC\"\nContent: cells 160x120\nWeapon Entry(Clone)\n" + cell, shown);
		// Split gives one more piece than matches, so this asserts the Rifle cell appears exactly
		// twice; the later click on Rifle#2 targets the second copy.
		Assert.Equal(2, shown.Split(cell).Length - 1);

		host.Run("click Paint DISABLE");
		host.Run("click Rifle#2");
		Assert.Equal("  weapons: ", Weapons(host, 0));
		Assert.DoesNotContain("Toggle: [on]", Flat(host.Show()));

		host.Run("click Paint RARE");
		host.Run("drag Pistol \"Sky Pistol\"");
		Assert.Equal("  weapons: Pistol Rare, Sky Pistol Rare", Weapons(host, 0));
	}

	[Fact]
	public void TeamsSwitchAndCopyGivesTheOtherTeamExactlyThisTeamsWeapons()
	{
		// Tab switches picking to team 1 before Grenade and Sniper Rifle are clicked, so team 0
		// holds only Pistol.
		Host host = OpenWeapons("click Paint RARE", "click Pistol", "key Tab", "click Grenade", "click Sniper Rifle");
		Assert.Equal(1, TeamConfigPanel.pickingTeam);
		Assert.Contains("Title: \"Pistol\"\nImage: image 256x128\nRarity: \"DISABLED\" #808080\nToggle: [off]", Flat(host.Show()));
		host.Run("click Team Switch");
		Assert.Equal(0, TeamConfigPanel.pickingTeam);
		Assert.Contains("Title: \"Pistol\"\nImage: image 256x128\nRarity: \"Rare\" #F2BF1A\nToggle: [on]", Flat(host.Show()));

		host.Run("click Team Switch right");
		host.Run("click COPY TO OTHER TEAM");
		// Copying replaces team 1's list: its Grenade and Sniper Rifle are gone and only Pistol
		// Rare remains.
		Assert.Equal("  weapons: Pistol Rare", Weapons(host, 1));
		Assert.Contains("COPIED", host.Show());
		host.Run("wait 2");
		Assert.DoesNotContain("COPIED", host.Show());
	}

	[Fact]
	public void OneTagShowsItsWeaponsOfficialFirstThenByName()
	{
		Host host = OpenWeapons("click Slot", "click Slot/RIFLE");
		Assert.Equal(new[] { "Carbine", "Rifle", "Desert Rifle" }, Titles(host));
		host.Run("click Slot");
		host.Run("click Slot/ANY");
		// Substring(13) drops "Slot Title: " and the opening quote, and Trim removes the closing
		// quote.
		Assert.Equal(new[] { "RIFLE", "AUTOMATIC", "SNIPER", "PISTOL", "EXPLOSIVE", "ANTI TANK", "SHOTGUN", "MELEE", "ANTI AIR" }, Flat(host.Show()).Split('\n').Where(l => l.StartsWith("Slot Title")).Select(l => l.Substring(13).Trim('"')));
	}

	[Fact]
	public void ModRarityAndEnabledFiltersNarrowBySearchAndClearBack()
	{
		Host host = OpenWeapons("click Paint RARE", "click Stinger", "click Paint COMMON", "click Pistol");
		string defaultView = host.Show();
		host.Run("click Filter");
		host.Run("click MOD");
		host.Run("click Sky Pack");
		Assert.Equal(new[] { "Sky Pistol", "Stinger", "Stinger" }, Titles(host));
		host.Run("type Search pis");
		Assert.Equal(new[] { "Sky Pistol" }, Titles(host));
		host.Run("type Search xyz");
		Assert.Contains("No Entries: \"NO ENTRIES FOUND\"", host.Show());
		host.Run("type Search");

		host.Run("click Filter");
		host.Run("click RARITY");
		host.Run("click Rare");
		Assert.Equal(new[] { "Stinger", "Stinger" }, Titles(host));
		host.Run("click Filter");
		host.Run("click ENABLED");
		// The result includes the Common Pistol, so the Rare filter no longer limits this list.
		Assert.Equal(new[] { "Pistol", "Stinger", "Stinger" }, Titles(host));

		host.Run("click CLEAR FILTERS");
		// Clearing must restore the page text exactly as it was before any filter.
		Assert.Equal(defaultView, host.Show());
	}

	[Fact]
	public void EntryOptionsPaintAllAndCellSize()
	{
		// A right click opens Carbine's options, and PAINT ALL IN TAG paints the RIFLE tag's three
		// weapons.
		Host host = OpenWeapons("click Paint UNCOMMON", "click Carbine right", "click PAINT ALL IN TAG");
		Assert.Equal("  weapons: Rifle Uncommon, Carbine Uncommon, Desert Rifle Uncommon", Weapons(host, 0));
		host.Run("click Sand Blaster right");
		host.Run("click FILTER BY AUTHOR");
		Assert.Equal(new[] { "Desert Rifle", "Sand Blaster", "Scorpion Whip" }, Titles(host));
		host.Run("click Paint RARE");
		host.Run("click PAINT ALL");
		Assert.Equal("  weapons: Rifle Uncommon, Carbine Uncommon, Desert Rifle Rare, Sand Blaster Rare, Scorpion Whip Rare", Weapons(host, 0));
		host.Run("click Scorpion Whip right");
		host.Run("click Title");
		Assert.DoesNotContain("FILTER BY MOD", host.Show());
		host.Run("click CELL SIZE");
		Assert.Contains("Content: cells 320x240", host.Show());
	}
}
