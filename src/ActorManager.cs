using UnityEngine;

public class ActorManager : MonoBehaviour
{
	public static ActorManager instance;

	public ActorSkin defaultActorSkin;

	/// <summary>
	/// Index for index with VehicleSpawner.ALL_VEHICLE_TYPES.
	/// </summary>
	public GameObject[] defaultVehiclePrefabs;

	/// <summary>
	/// Index for index with TurretSpawner.ALL_TURRET_TYPES.
	/// </summary>
	public GameObject[] defaultTurretPrefabs;

	private void Awake()
	{
		instance = this;
	}

	public static void ApplyOverrideMeshSkin(SkinnedMeshRenderer renderer, MeshSkin skin, int index)
	{
		if (skin != null && skin.overrideMesh != null)
		{
			renderer.sharedMesh = skin.overrideMesh;
		}
	}
}
