using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PageTests
{
	static Host Open(string page)
	{
		Host host = new Host();
		host.Run("open " + page);
		host.Run("wait 2");
		return host;
	}

	[Fact]
	public void VehiclesListEverySlotWithItsVehiclesAndUnlockTheFilters()
	{
		Host host = Open("vehicles");
		string shown = host.Show();
		Assert.Equal(14, host.menu.canvas.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Count(t => t.name == "Slot Title"));
		Assert.Contains("Slot Title: \"TRANSPORT BOAT\"\n    Vehicle Entry(Clone)\n      Title: \"RHIB\"\n      Preview: texture 512x512\n      Rarity: \"DISABLED\"", shown);
		Assert.Contains("Title: \"Flak Cannon\"", shown);
		Assert.DoesNotContain("LOADING", shown);
		Assert.DoesNotContain("locked", shown);
		// Copies of each vehicle stand in every other vehicle slot, hidden while not enabled there.
		Assert.Equal(11, host.menu.canvas.GetComponentsInChildren<VehicleEntryObject>(true).Count(e => e.CastedEntry.name == "Jeep"));
	}

	[Fact]
	public void WeaponsHaveASlotForEachTagAndACellForEachTagOfAWeapon()
	{
		Host host = Open("weapons");
		string shown = host.Show();
		Assert.Equal(new[] { "RIFLE", "AUTOMATIC", "SNIPER", "PISTOL", "EXPLOSIVE", "ANTI TANK" }, WeaponManager.OFFICIAL_WEAPON_TAGS);
		Assert.Contains("Slot Title: \"SHOTGUN\"", shown);
		Assert.Contains("Slot Title: \"ANTI AIR\"", shown);
		Assert.Equal(2, host.menu.canvas.GetComponentsInChildren<WeaponEntryObject>().Count(e => e.displayName == "Stinger"));
		Assert.Contains("Title: \"Scorpion Whip\"\n      Image: image 256x128\n      Rarity: \"DISABLED\" #808080\n      Toggle: [off]\n      Player Only: \"PLAYER ONLY\"", shown);
		Assert.Single(shown.Split('\n'), l => l.Contains("PLAYER ONLY"));
	}

	[Fact]
	public void SkinsListDefaultFirstTintedInThePickingTeamsColour()
	{
		Host host = Open("skins");
		string shown = host.Show();
		Assert.Contains("Team Tint: " + Host.Hex(ColorScheme.interfaceColors[0].dark) + "\n  Skin Entry(Clone)\n    Title: \"DEFAULT\"\n    Image: image 512x512\n  Skin Entry(Clone)\n    Title: \"Desert Camo\"", shown);
		Assert.Contains("Title: \"Pilot\"\n    Image: image 512x512", shown);
	}

	[Fact]
	public void MutatorsShowTheirDescriptionConfigButtonAndActiveToggles()
	{
		Host host = new Host();
		GameManager.instance.gameInfo.activeMutators.Add(ModManager.instance.loadedMutators.Find(m => m.name == "Mirage"));
		host.Run("open mutators");
		host.Run("wait 1");
		string shown = host.Show();
		Assert.Contains("Title: \"Low Gravity\"\n    Image: image 256x256\n    Description: \"Everything falls slowly.\"\n    Toggle: [off]\n    Config", shown);
		Assert.Contains("Title: \"One Hit Kills\"\n    Image: image 256x256\n    Description: \"Every hit is deadly.\"\n    Toggle: [off]\n  Mutator", shown);
		Assert.Contains("Title: \"Mirage\"\n    Image: image 256x256\n    Description: \"Fake soldiers appear.\"\n    Toggle: [on]", shown);
		Assert.Equal(5, host.menu.canvas.GetComponentsInChildren<MutatorEntryObject>().Length);
	}

	[Fact]
	public void StatePrintsEachTeamsLoadoutAndTheMenu()
	{
		Host host = Open("vehicles");
		host.Run("click \"Paint RARE\"");
		host.Run("click Tank");
		string state = host.Run("state");
		Assert.StartsWith("page: vehicles\npicking team: 0\nteam 0 (dirty)\n  weapons: \n  vehicles: Tank: Tank Rare\n", state);
		Assert.EndsWith("active mutators: \ngame config dirty: False", state);
	}

	[Fact]
	public void AContentChangeRebuildsThePickerWhenItIsNextEnabled()
	{
		Host host = Open("skins");
		host.Run("open team");
		ModManager.instance.actorSkins.Add(new ActorSkin { name = "Arctic", sourceMod = ModManager.instance.actorSkins[0].sourceMod });
		ModManager.instance.contentVersion++;
		host.Run("open skins");
		host.Run("wait 1");
		Assert.Contains("Title: \"Arctic\"", host.Show());
		Assert.Equal(4, host.menu.canvas.GetComponentsInChildren<SkinEntryObject>().Length);
	}
}
