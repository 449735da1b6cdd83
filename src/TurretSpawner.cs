/// <summary>
/// Names the turret spawn types and caches all of them in declared order.
/// </summary>
public class TurretSpawner
{
	public enum TurretSpawnType
	{
		MachineGun,
		AntiTank,
		AntiAir
	}

	public static readonly TurretSpawnType[] ALL_TURRET_TYPES = (TurretSpawnType[])System.Enum.GetValues(typeof(TurretSpawnType));
}
