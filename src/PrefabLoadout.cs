using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The vehicle or turret prefabs a team may spawn in one slot.
/// </summary>
public class PrefabLoadout : Loadout<GameObject>
{
	public List<GameObject> AllPrefabs()
	{
		return new List<GameObject>(items);
	}
}
