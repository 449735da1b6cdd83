/// <summary>
/// Names the vehicle spawn types and caches all of them in declared order, for loops that must
/// cover every type.
/// </summary>
public class VehicleSpawner
{
	public enum VehicleSpawnType
	{
		Jeep,
		JeepMachineGun,
		Quad,
		Tank,
		Apc,
		AttackHelicopter,
		TransportHelicopter,
		AttackPlane,
		BomberPlane,
		AttackBoat,
		Rhib
	}

	public static readonly VehicleSpawnType[] ALL_VEHICLE_TYPES = (VehicleSpawnType[])System.Enum.GetValues(typeof(VehicleSpawnType));
}
