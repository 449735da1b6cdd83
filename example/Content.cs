/*
 * Sets up all the game content the menu works with: the official vehicles, turrets, weapons,
 * default skin and mutators, plus two mods that each add vehicles, weapons, a skin and mutators.
 * `Load` writes everything into the four managers passed in. The small helpers below it build each
 * prefab, weapon entry and mutator. The mods share one `ModInformation` each, so filtering by mod
 * or author groups their entries. Built-in weapons and mutators are added to both their built-in
 * list and the full list, while mod items go only into the full lists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The content the game and its mods load: official vehicles, turrets, weapons, skin and
/// mutators, and two mods by two authors. Art is blank textures.
/// </summary>
public static class Content
{
	/// <summary>
	/// The order matters: each name's index is also its slot in `actors.defaultVehiclePrefabs`, and
	/// it sets the tier the loop gives it.
	/// </summary>
	public static readonly string[] OfficialVehicles = { "Jeep", "Jeep MG", "Quad Bike", "Tank", "APC", "Attack Helicopter", "Transport Helicopter", "Attack Plane", "Bomber", "Attack Boat", "RHIB" };

	public static readonly string[] OfficialTurrets = { "MG Turret", "AT Turret", "AA Turret" };

	public static void Load(GameManager game, ModManager mods, WeaponManager weapons, ActorManager actors)
	{
		ModInformation official = ModInformation.OfficialContent;
		// Each mod has its own author ID, 1001 and 2002, so the two packs count as two different
		// authors.
		ModInformation desert = new ModInformation("Desert Pack", 1001, new ModContentInformation("desert.png"), new Texture2D(256, 256));
		ModInformation sky = new ModInformation("Sky Pack", 2002, new ModContentInformation("sky.png"), new Texture2D(256, 256));

		actors.defaultVehiclePrefabs = new GameObject[OfficialVehicles.Length];
		for (int i = 0; i < OfficialVehicles.Length; i++)
		{
			// `i % 3` cycles through the enum's values 0, 1 and 2 in declaration order. Jeep gets
			// 0, Jeep MG 1, Quad Bike 2, and Tank starts again at 0.
			actors.defaultVehiclePrefabs[i] = VehiclePrefab(OfficialVehicles[i], (RarityTier)(i % 3));
		}
		actors.defaultTurretPrefabs = new GameObject[OfficialTurrets.Length];
		for (int i = 0; i < OfficialTurrets.Length; i++)
		{
			// Turrets are built with the same prefab helper as vehicles and all get the same tier.
			actors.defaultTurretPrefabs[i] = VehiclePrefab(OfficialTurrets[i], RarityTier.Common);
		}
		VehicleContentMod desertVehicles = new VehicleContentMod(desert);
		VehicleContentMod skyVehicles = new VehicleContentMod(sky);
		// An entry takes either a vehicle spawn type or a turret spawn type, so vehicle and turret
		// mod items share `loadedVehicleData`.
		mods.loadedVehicleData.Add(new VehicleEntryData(VehicleSpawner.VehicleSpawnType.Jeep, desertVehicles, VehiclePrefab("Dune Buggy", RarityTier.Common), false));
		mods.loadedVehicleData.Add(new VehicleEntryData(VehicleSpawner.VehicleSpawnType.Tank, desertVehicles, VehiclePrefab("Sand Tank", RarityTier.Rare), false));
		mods.loadedVehicleData.Add(new VehicleEntryData(TurretSpawner.TurretSpawnType.MachineGun, desertVehicles, VehiclePrefab("Sand MG", RarityTier.Uncommon), false));
		mods.loadedVehicleData.Add(new VehicleEntryData(VehicleSpawner.VehicleSpawnType.AttackPlane, skyVehicles, VehiclePrefab("Sky Jet", RarityTier.Rare), false));
		mods.loadedVehicleData.Add(new VehicleEntryData(VehicleSpawner.VehicleSpawnType.Rhib, skyVehicles, VehiclePrefab("Patrol Boat", RarityTier.Uncommon), false));
		mods.loadedVehicleData.Add(new VehicleEntryData(TurretSpawner.TurretSpawnType.AntiAir, skyVehicles, VehiclePrefab("Flak Cannon", RarityTier.Uncommon), false));

		// The built-in set is added both as a set to `builtInWeapons` and entry by entry to
		// `allWeapons`. Mod weapons below go only into `allWeapons`.
		WeaponManager.WeaponSet builtIn = new WeaponManager.WeaponSet();
		builtIn.weapons.Add(Weapon("Rifle", WeaponManager.WeaponSlot.Primary, official, RarityTier.Common, "Rifle", "Automatic"));
		builtIn.weapons.Add(Weapon("Carbine", WeaponManager.WeaponSlot.Primary, official, RarityTier.Uncommon, "Rifle"));
		builtIn.weapons.Add(Weapon("Sniper Rifle", WeaponManager.WeaponSlot.Primary, official, RarityTier.Rare, "Sniper"));
		builtIn.weapons.Add(Weapon("Pistol", WeaponManager.WeaponSlot.Secondary, official, RarityTier.Common, "Pistol"));
		builtIn.weapons.Add(Weapon("Grenade", WeaponManager.WeaponSlot.Gear, official, RarityTier.Common, "Explosive"));
		builtIn.weapons.Add(Weapon("Rocket Launcher", WeaponManager.WeaponSlot.LargeGear, official, RarityTier.Uncommon, "Anti Tank", "Explosive"));
		weapons.builtInWeapons.Add(builtIn);
		weapons.allWeapons.AddRange(builtIn.weapons);
		weapons.allWeapons.Add(Weapon("Desert Rifle", WeaponManager.WeaponSlot.Primary, desert, RarityTier.Uncommon, "Rifle"));
		weapons.allWeapons.Add(Weapon("Sand Blaster", WeaponManager.WeaponSlot.Primary, desert, RarityTier.Common, "Shotgun"));
		WeaponManager.WeaponEntry whip = Weapon("Scorpion Whip", WeaponManager.WeaponSlot.Secondary, desert, RarityTier.Rare, "Melee");
		// Only the whip has `usableByAi` cleared. Every other entry keeps the type's own default.
		whip.usableByAi = false;
		weapons.allWeapons.Add(whip);
		weapons.allWeapons.Add(Weapon("Stinger", WeaponManager.WeaponSlot.LargeGear, sky, RarityTier.Rare, "Anti Air", "Explosive"));
		weapons.allWeapons.Add(Weapon("Sky Pistol", WeaponManager.WeaponSlot.Secondary, sky, RarityTier.Common, "pistol"));

		// The default skin goes on the actor manager and not on the mod list. Only the two mod
		// skins are in `mods.actorSkins`.
		actors.defaultActorSkin = new ActorSkin { name = "Soldier", sourceMod = official, characterSkin = new MeshSkin { overrideMesh = new Mesh { name = "Soldier" } } };
		mods.actorSkins.Add(new ActorSkin { name = "Desert Camo", sourceMod = desert, characterSkin = new MeshSkin { overrideMesh = new Mesh { name = "Desert Camo" } } });
		mods.actorSkins.Add(new ActorSkin { name = "Pilot", sourceMod = sky, characterSkin = new MeshSkin { overrideMesh = new Mesh { name = "Pilot" } } });

		mods.builtInMutators.Add(Mutator("Low Gravity", "Everything falls slowly.", official, "gravity"));
		mods.builtInMutators.Add(Mutator("One Hit Kills", "Every hit is deadly.", official));
		// The built-in mutators are copied into `loadedMutators` before the mod ones. The full
		// list ends with five entries, with the two built-ins first.
		mods.loadedMutators.AddRange(mods.builtInMutators);
		mods.loadedMutators.Add(Mutator("Sandstorm", "Sight is short in the storm.", desert, "strength", "duration"));
		mods.loadedMutators.Add(Mutator("Mirage", "Fake soldiers appear.", desert));
		mods.loadedMutators.Add(Mutator("Jetpacks", "Soldiers can fly.", sky, "fuel"));
	}

	private static GameObject VehiclePrefab(string name, RarityTier tier)
	{
		// The prefab gets a `Vehicle` component carrying the given tier. Turret prefabs get one
		// too.
		GameObject prefab = GameObject.CreatePrefab(name);
		prefab.AddComponent<Vehicle>().defaultTier = tier;
		return prefab;
	}

	private static WeaponManager.WeaponEntry Weapon(string name, WeaponManager.WeaponSlot slot, ModInformation mod, RarityTier tier, params string[] tags)
	{
		// The `params` tags are copied into a new list, and every entry gets its own 256×128
		// texture and sprite covering the whole texture.
		return new WeaponManager.WeaponEntry { name = name, slot = slot, sourceMod = mod, defaultTier = tier, tags = new List<string>(tags), uiSprite = Sprite.Create(new Texture2D(256, 128), new Rect(0f, 0f, 256f, 128f), Vector2.zero, 100f) };
	}

	private static MutatorEntryData Mutator(string name, string description, ModInformation mod, params string[] fields)
	{
		MutatorEntryData mutator = new MutatorEntryData { name = name, description = description, sourceMod = mod };
		// Field names are appended to the entry's own configuration, so a mutator given no fields
		// has an empty field list.
		mutator.configuration.fields.AddRange(fields);
		return mutator;
	}
}
