using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the content that the game and its mods have loaded. contentVersion changes whenever
/// that content changes, so pickers know to rebuild their lists.
/// </summary>
public class ModManager : MonoBehaviour
{
	public static ModManager instance;

	public uint contentVersion;

	public List<MutatorEntryData> builtInMutators = new List<MutatorEntryData>();

	public List<MutatorEntryData> loadedMutators = new List<MutatorEntryData>();

	public List<ActorSkin> actorSkins = new List<ActorSkin>();

	public List<VehicleEntryData> loadedVehicleData = new List<VehicleEntryData>();

	private void Awake()
	{
		instance = this;
	}
}
