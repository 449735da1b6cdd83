/*
 * Tests for the vehicles page: painting entries at a rarity tier by click or drag, switching and
 * copying teams, choosing slots, header filters and search, entry options, bulk painting and cell
 * size. State is read back through the host's state report.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static PageTests;

public class VehiclePickerTests
{
	/// <summary>
	/// Runs the commands in order and returns the output of only the last one.
	/// </summary>
	static string Run(Host host, params string[] commands)
	{
		string last = "";
		foreach (string command in commands)
		{
			last = host.Run(command);
		}
		return last;
	}

	static string Vehicles(Host host, int team)
	{
		// The state report has one "  vehicles" line for each team, in team order, so
		// ElementAt(team) picks that team's line.
		return host.Run("state").Split('\n').Where(l => l.StartsWith("  vehicles")).ElementAt(team);
	}

	[Fact]
	public void PaintingAClickEnablesAtTheTierDisablingTakesOutAndADragPaintsEachEntry()
	{
		Host host = Open("vehicles");
		Run(host, "click Paint COMMON", "click Jeep");
		Assert.Equal("  vehicles: Jeep: Jeep Common", Vehicles(host, 0));
		// An enabled entry shows its tier in the tier's colour, an [on] toggle and a flag in team
		// 0's normal colour.
		Assert.Contains("Title: \"Jeep\"\nPreview: texture 512x512 #FFFFFF\nRarity: \"Common\" " + Host.Hex(ColorScheme.GetRarityColor(RarityTier.Common)) + "\nToggle: [on]\nBorder: #CCCCCC\nTeam Flag: " + Host.Hex(ColorScheme.interfaceColors[0].normal), Flat(host.Show()));

		// DISABLE paint takes the vehicle out of the loadout, leaving an empty list.
		Run(host, "click Paint DISABLE", "click Jeep");
		Assert.Equal("  vehicles: ", Vehicles(host, 0));

		// A drag from Tank to Sand Tank paints both entries at the current tier.
		Run(host, "click Paint RARE", "drag Tank \"Sand Tank\"");
		Assert.Equal("  vehicles: Tank: Tank Rare, Tank: Sand Tank Rare", Vehicles(host, 0));
		// The drag is over: passing over another entry paints nothing.
		UnityEngine.EventSystems.EventSystem.Enter(host.Find("Quad Bike"));
		Assert.Equal("  vehicles: Tank: Tank Rare, Tank: Sand Tank Rare", Vehicles(host, 0));
	}

	[Fact]
	public void TeamsSwitchByTabAndClickAndCopyMakesTheOtherTeamMatch()
	{
		Host host = Open("vehicles");
		// Jeep is enabled as Uncommon for team 0. Tab then switches to team 1, where Jeep still
		// shows DISABLED.
		Run(host, "click Paint UNCOMMON", "click Jeep", "key Tab");
		Assert.Equal(1, TeamConfigPanel.pickingTeam);
		string shown = Flat(host.Show());
		Assert.Contains("Team Tint: " + Host.Hex(ColorScheme.interfaceColors[1].dark), shown);
		Assert.Contains("Title: \"Jeep\"\nPreview: texture 512x512 #FFFFFF\nRarity: \"DISABLED\" #808080\nToggle: [off]", shown);
		// Tank is clicked for team 1, then Team Switch returns the picking team to 0.
		Run(host, "click Tank", "click Team Switch");
		Assert.Equal(0, TeamConfigPanel.pickingTeam);

		Run(host, "click Team Switch right", "click COPY TO OTHER TEAM");
		// The copy replaces team 1's list, so the Tank picked earlier for team 1 is gone and team
		// 1 matches team 0.
		Assert.Equal("  vehicles: Jeep: Jeep Uncommon", Vehicles(host, 1));
		shown = Flat(host.Show());
		Assert.Contains("Copied: \"COPIED\"", shown);
		// The Uncommon colour is #33CC4C, used both for the rarity text and for the border.
		Assert.Contains("Title: \"Jeep\"\nPreview: texture 512x512 #FFFFFF\nRarity: \"Uncommon\" #33CC4C\nToggle: [on]\nBorder: #33CC4C\nTeam Flag: #FFFFFF", shown);
		// After two more time units of waiting, the COPIED notice is gone.
		host.Run("wait 2");
		Assert.DoesNotContain("COPIED", host.Show());
	}

	[Fact]
	public void TheSlotDropdownShowsOneSlotInOneListScrolledToTheTop()
	{
		Host host = Open("vehicles");
		UnityEngine.UI.ScrollRect scroll = host.Find("Scroll").GetComponent<UnityEngine.UI.ScrollRect>();
		// Scrolling to the bottom first shows that picking a slot resets the scroll to the top
		// (1).
		scroll.verticalNormalizedPosition = 0f;
		Run(host, "click Slot", "click Slot/TANK");
		string shown = Flat(host.Show());
		Assert.Equal(1f, scroll.verticalNormalizedPosition);
		Assert.DoesNotContain("Slot Title", shown);
		Assert.Contains("Content: cells 160x120\nVehicle Entry(Clone)\nTitle: \"Tank\"", shown);
		// Only the TANK slot is listed, with its two vehicles and no slot titles.
		Assert.Equal(new[] { "Tank", "Sand Tank" }, Titles(host));

		Run(host, "click Slot", "click Slot/ANY");
		// ANY brings back all 14 slots.
		Assert.Equal(14, Flat(host.Show()).Split('\n').Count(l => l.StartsWith("Slot Title")));
	}

	[Fact]
	public void EnabledInTheTransportBoatSlotShowsTheBoatEnabledThere()
	{
		Host host = Open("vehicles");
		// Patrol Boat is painted in the TRANSPORT BOAT slot, and the ENABLED filter then leaves
		// just that boat.
		Run(host, "click Slot", "click Slot/TRANSPORT BOAT", "click Paint COMMON", "click Patrol Boat", "click Filter", "click ENABLED");
		string shown = Flat(host.Show());
		Assert.Contains("Filter Label: \"ENABLED\"", shown);
		Assert.DoesNotContain("NO ENTRIES", shown);
		Assert.Equal(new[] { "Patrol Boat" }, Titles(host));
	}

	[Fact]
	public void HeaderFiltersNarrowBySearchAndClearingBringsBackTheDefaultView()
	{
		Host host = Open("vehicles");
		string defaultView = host.Show();
		Run(host, "click Filter", "click MOD", "click Desert Pack", "wait 0.2");
		string shown = Flat(host.Show());
		Assert.Contains("Filter Label: \"MOD: Desert Pack\"", shown);
		// Distinct is needed because copies of a vehicle stand in other slots, which repeats
		// titles in the dump.
		Assert.Equal(new[] { "Dune Buggy", "Sand Tank", "Sand MG" }, Titles(host).Distinct());

		host.Run("type Search mg");
		Assert.Equal(new[] { "Sand MG" }, Titles(host).Distinct());
		host.Run("type Search qqq");
		Assert.Contains("No Entries: \"NO ENTRIES FOUND\"", host.Show());
		// An empty search restores the mod-filtered list instead of the unfiltered one.
		host.Run("type Search");
		Assert.Equal(new[] { "Dune Buggy", "Sand Tank", "Sand MG" }, Titles(host).Distinct());

		Run(host, "click Filter", "click TYPE", "click TANK", "wait 0.2");
		Assert.Contains("Filter Label: \"TYPE: TANK\"", host.Show());
		Assert.Equal(new[] { "Tank", "Sand Tank" }, Titles(host).Distinct());

		host.Run("click CLEAR FILTERS");
		// CLEAR FILTERS gives a dump identical to the one taken right after opening.
		Assert.Equal(defaultView, host.Show());
	}

	[Fact]
	public void EntryOptionsOpenAtThePointerFilterByAuthorAndCloseOnAClickOutside()
	{
		Host host = Open("vehicles");
		host.Run("click Sand Tank right");
		GameObject options = host.menu.canvas.GetComponentInChildren<PickerEntryOptions>().gameObject;
		// The options panel opens at the pointer. Both sides are cast to Vector2, so z is not
		// compared.
		Assert.Equal((Vector2)Input.mousePosition, (Vector2)options.transform.localToWorldMatrix.MultiplyPoint(Vector3.zero));
		host.Run("click FILTER BY AUTHOR");
		Assert.Contains("Filter Label: \"AUTHOR OF MOD: Desert Pack\"", Flat(host.Show()));
		Assert.Equal(new[] { "Dune Buggy", "Sand Tank", "Sand MG" }, Titles(host).Distinct());
		// Choosing an option closes the panel.
		Assert.False(options.activeSelf);

		// Clicking Title, outside the open panel, closes it and leaves the author filter in place.
		Run(host, "click Sand MG right", "click Title");
		Assert.False(options.activeSelf);
		Assert.Contains("AUTHOR OF MOD", host.Show());
	}

	[Fact]
	public void PaintAllInTagPaintAllAndTheCellSizeSwitch()
	{
		Host host = Open("vehicles");
		// PAINT ALL IN TAG, from Tank's options, paints every vehicle with the same tag: Tank and
		// Sand Tank.
		Run(host, "click Paint RARE", "click Tank right", "click PAINT ALL IN TAG");
		Assert.Equal("  vehicles: Tank: Tank Rare, Tank: Sand Tank Rare", Vehicles(host, 0));

		Run(host, "click Slot", "click Slot/MG TURRET", "click Paint UNCOMMON", "click PAINT ALL");
		// Index 5 is team 0's turrets line: page, picking team, team header, weapons, vehicles,
		// turrets. PAINT ALL paints every entry in the chosen MG TURRET slot.
		Assert.Equal("  turrets: MachineGun: MG Turret Uncommon, MachineGun: Sand MG Uncommon", host.Run("state").Split('\n')[5]);

		host.Run("click CELL SIZE");
		// CELL SIZE changes every grid, including inactive ones, from the 160 width seen in the
		// dump to 320.
		Assert.All(host.Find("Vehicles").GetComponentsInChildren<UnityEngine.UI.GridLayoutGroup>(true), g => Assert.Equal(320f, g.cellSize.x));
	}
}
