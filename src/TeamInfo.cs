/*
 * Gives a team its weapon loadout, its actor skin and one prefab loadout slot per vehicle and per
 * turret spawn type; the constructor creates all the slots up front.
 */
using System.Collections.Generic;

public class TeamInfo
{
	public Loadout<WeaponManager.WeaponEntry> availableWeapons = new Loadout<WeaponManager.WeaponEntry>();

	public Dictionary<VehicleSpawner.VehicleSpawnType, PrefabLoadout> vehicleSlot = new Dictionary<VehicleSpawner.VehicleSpawnType, PrefabLoadout>();

	public Dictionary<TurretSpawner.TurretSpawnType, PrefabLoadout> turretSlot = new Dictionary<TurretSpawner.TurretSpawnType, PrefabLoadout>();

	public ActorSkin skin;

	public TeamInfo()
	{
		// Every spawn type gets its own empty loadout before any lookup. Indexing either
		// dictionary by a type therefore never misses, and Add never meets a duplicate key because
		// the enum values are distinct.
		foreach (VehicleSpawner.VehicleSpawnType type in VehicleSpawner.ALL_VEHICLE_TYPES)
		{
			vehicleSlot.Add(type, new PrefabLoadout());
		}
		foreach (TurretSpawner.TurretSpawnType type in TurretSpawner.ALL_TURRET_TYPES)
		{
			turretSlot.Add(type, new PrefabLoadout());
		}
	}
}
