/*
 * Tests for the skins and mutators pages: retinting on team switch and giving a skin to a team,
 * toggling mutators on and off, opening mutator config, and the mod and author filters with
 * search. Every test starts from the page helpers of PageTests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static PageTests;

public class SkinAndMutatorPickerTests
{
	[Fact]
	public void TabRetintsAndAClickGivesThePickingTeamTheSkinAndOpensTheTeamPage()
	{
		Host host = Open("skins");
		// Tab switches the picking team to 1, and the tint follows that team's dark colour.
		host.Run("key Tab");
		Assert.Contains("Team Tint: " + Host.Hex(ColorScheme.interfaceColors[1].dark), host.Show());
		// A click on a skin gives it to the picking team, returns to the team page and marks only
		// team 1 dirty. Team 0's line carries no dirty mark.
		host.Run("click Desert Camo");
		string state = host.Run("state");
		Assert.StartsWith("page: team\npicking team: 1\n", state);
		Assert.Contains("team 1 (dirty)\n  weapons: \n  vehicles: \n  turrets: \n  skin: Desert Camo\n", state);
		Assert.Contains("team 0\n", state);
	}

	[Fact]
	public void MutatorClicksToggleTheActiveListConfigOpensItsPageAndToggleAllFlips()
	{
		Host host = Open("mutators");
		host.Run("click Mirage");
		// Toggling a mutator marks the game config dirty.
		Assert.EndsWith("active mutators: Mirage\ngame config dirty: True", host.Run("state"));
		Assert.Contains("Title: \"Mirage\"\nImage: image 256x256\nDescription: \"Fake soldiers appear.\"\nToggle: [on]", Flat(host.Show()));

		// The first TOGGLE ALL turns every mutator off, because Mirage was on. The second turns
		// all five on, in list order.
		host.Run("click TOGGLE ALL");
		Assert.Contains("active mutators: \n", host.Run("state"));
		host.Run("click TOGGLE ALL");
		Assert.Contains("active mutators: Low Gravity, One Hit Kills, Jetpacks, Mirage, Sandstorm\n", host.Run("state"));
		host.Run("click Mirage");
		Assert.Contains("active mutators: Low Gravity, One Hit Kills, Jetpacks, Sandstorm\n", host.Run("state"));

		// "Sandstorm/CONFIG" clicks the CONFIG button inside the Sandstorm entry. The whole dump
		// is then the settings page.
		host.Run("click Sandstorm/CONFIG");
		Assert.Equal("Back\nLabel: \"BACK\"\nMutator Settings\nMutator Name: \"Sandstorm\"", Flat(host.Show()));
	}

	/// <summary>
	/// The same steps run on both pages. Sky Pack supplies only Pilot on the skins page and only
	/// Jetpacks on the mutators page.
	/// </summary>
	[Theory]
	[InlineData("skins", "Pilot", "DEFAULT")]
	[InlineData("mutators", "Jetpacks", "One Hit Kills")]
	public void ModListEntryOptionsAndSearchFilterTheList(string page, string skyEntry, string officialEntry)
	{
		Host host = Open(page);
		host.Run("click Filter");
		host.Run("click MOD");
		host.Run("click Sky Pack");
		Assert.Equal(new[] { skyEntry }, Titles(host));
		host.Run("click CLEAR FILTERS");
		// The "right" suffix right-clicks, which opens the entry's options.
		host.Run("click " + officialEntry + " right");
		host.Run("click FILTER BY MOD");
		Assert.Contains("Filter Label: \"MOD: OFFICIAL\"", Flat(host.Show()));
		Assert.DoesNotContain(skyEntry, Titles(host));
		host.Run("click CLEAR FILTERS");
		host.Run("click " + skyEntry + " right");
		host.Run("click FILTER BY AUTHOR");
		Assert.Equal(new[] { skyEntry }, Titles(host));
		host.Run("type Search " + skyEntry.Substring(0, 3));
		Assert.Equal(new[] { skyEntry }, Titles(host));
		host.Run("type Search zzz");
		// A search that matches nothing shows the empty-list message.
		Assert.Contains("No Entries: \"NO ENTRIES FOUND\"", host.Show());
	}

	[Fact]
	public void AnOptionAfterARemovedOneStillPicksItsOwnMod()
	{
		Host host = Open("skins");
		// Desert Pack is taken out of the mod dropdown before filtering, so Sky Pack, listed after
		// it, must still pick Sky Pack's entries and label.
		host.menu.canvas.GetComponentInChildren<SkinPicker>().GetComponentInChildren<NestedButtonDropdown>(true).RemoveOption("Desert Pack");
		host.Run("click Filter");
		host.Run("click MOD");
		host.Run("click Sky Pack");
		Assert.Contains("Filter Label: \"MOD: Sky Pack\"", Flat(host.Show()));
		Assert.Equal(new[] { "Pilot" }, Titles(host));
	}

	[Fact]
	public void PlayerHasAllWeaponsGivesThePlayerAllWeaponsWhenItWakes()
	{
		// The Host is not kept. It is built only so that the game state read below is set up.
		new Host();
		GameObject mode = new GameObject("Game Mode");
		// The object is inactive when the component is added, so the component does not wake until
		// SetActive(true). The first assertion checks the state before that.
		mode.SetActive(false);
		mode.AddComponent<PlayerHasAllWeapons>();
		Assert.False(GameManager.instance.gameModeParameters.playerHasAllWeapons);
		mode.SetActive(true);
		Assert.True(GameManager.instance.gameModeParameters.playerHasAllWeapons);
	}
}
