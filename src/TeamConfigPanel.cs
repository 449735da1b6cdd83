/*
 * Applies picker choices to the two teams in `GameManager.instance.gameInfo` and tracks which team
 * is being edited. Every add or remove marks the changed team dirty. `instance` is set on `Awake`.
 */
using UnityEngine;

/// <summary>
/// The team page. Writes the loadout choices of the pickers into each team.
/// </summary>
public class TeamConfigPanel : MonoBehaviour
{
	/// <summary>
	/// The team the pickers edit, kept at 0 or 1 and shared by every picker.
	/// </summary>
	public static int pickingTeam;

	public static TeamConfigPanel instance;

	private void Awake()
	{
		instance = this;
	}

	public void SwitchTeamConfig()
	{
		// Flips between 0 and 1. Any value other than 0 becomes 0.
		pickingTeam = pickingTeam == 0 ? 1 : 0;
	}

	public void AddWeaponToTeam(int team, WeaponManager.WeaponEntry weapon, RarityTier tier)
	{
		// Every change goes through `GetTeam` and then marks that team dirty.
		GetTeam(team).availableWeapons.Add(weapon, tier);
		InstantActionConfigMenu.SetTeamDirty(team, dirty: true);
	}

	public void RemoveWeaponFromTeam(int team, WeaponManager.WeaponEntry weapon)
	{
		GetTeam(team).availableWeapons.Remove(weapon);
		InstantActionConfigMenu.SetTeamDirty(team, dirty: true);
	}

	public void AddVehicleToTeam(int team, VehicleSpawner.VehicleSpawnType type, RarityTier tier, GameObject prefab)
	{
		// The slot is looked up by its spawn type, and the tier goes with the prefab into that
		// slot's loadout.
		GetTeam(team).vehicleSlot[type].Add(prefab, tier);
		InstantActionConfigMenu.SetTeamDirty(team, dirty: true);
	}

	public void RemoveVehicleFromTeam(int team, VehicleSpawner.VehicleSpawnType type, RarityTier tier, GameObject prefab)
	{
		GetTeam(team).vehicleSlot[type].Remove(prefab);
		InstantActionConfigMenu.SetTeamDirty(team, dirty: true);
	}

	public void AddTurretToTeam(int team, TurretSpawner.TurretSpawnType type, RarityTier tier, GameObject prefab)
	{
		GetTeam(team).turretSlot[type].Add(prefab, tier);
		InstantActionConfigMenu.SetTeamDirty(team, dirty: true);
	}

	public void RemoveTurretFromTeam(int team, TurretSpawner.TurretSpawnType type, RarityTier tier, GameObject prefab)
	{
		GetTeam(team).turretSlot[type].Remove(prefab);
		InstantActionConfigMenu.SetTeamDirty(team, dirty: true);
	}

	private TeamInfo GetTeam(int team)
	{
		// `team` indexes the current game's team array directly.
		return GameManager.instance.gameInfo.team[team];
	}
}
