using UnityEngine;

/// <summary>
/// The component on a vehicle or turret prefab; its object's name is the vehicle's name.
/// </summary>
public class Vehicle : MonoBehaviour
{
	public RarityTier defaultTier;
}
