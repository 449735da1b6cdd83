/*
 * Holds one vehicle or turret option for the picker, with one constructor for each kind, where the
 * other kind's type field gets a fixed default. The name and rarity stay unset until
 * LoadPrefabData reads them from the prefab's Vehicle component. The mod queries all read
 * sourceMod.
 */
using UnityEngine;
using Object = UnityEngine.Object;

[System.Serializable]
public class VehicleEntryData : IPickerEntryData
{
    public VehicleSpawner.VehicleSpawnType vehicleType;
    public TurretSpawner.TurretSpawnType turretType;

    public VehicleContentMod contentMod;
    public bool isTurret;

    public string name;
    public Texture2D texture;
    public GameObject prefab;
    public RarityTier defaultRarityTier;
    public RarityTier modifiedRarityTier;
    public ModInformation sourceMod;

    public VehicleEntryData(VehicleSpawner.VehicleSpawnType vehicleType, VehicleContentMod contentMod, GameObject prefab, bool isOfficial)
    {
        this.vehicleType = vehicleType;
        turretType = TurretSpawner.TurretSpawnType.MachineGun;
        isTurret = false;
        this.contentMod = contentMod;
        this.prefab = prefab;
        // Only official entries set sourceMod here; for others it keeps the field's default value.
        if (isOfficial)
            sourceMod = ModInformation.OfficialContent;
    }

    public VehicleEntryData(TurretSpawner.TurretSpawnType turretType, VehicleContentMod contentMod, GameObject prefab, bool isOfficial)
    {
        vehicleType = VehicleSpawner.VehicleSpawnType.Jeep;
        this.turretType = turretType;
        isTurret = true;
        this.contentMod = contentMod;
        this.prefab = prefab;
        if (isOfficial)
            sourceMod = ModInformation.OfficialContent;
    }

    /// <summary>
    /// Reads name and default rarity from the prefab's Vehicle component and starts the modified
    /// rarity equal to the default; without that component nothing changes.
    /// </summary>
    public void LoadPrefabData()
    {
        if (prefab.TryGetComponent(out Vehicle vehicle))
        {
            name = vehicle.name;
            defaultRarityTier = vehicle.defaultTier;
            modifiedRarityTier = defaultRarityTier;
        }
    }

    public string GetModTitle()
    {
        return sourceMod.title;
    }

    public ModInformation GetMod()
    {
        return sourceMod;
    }

    public string GetName()
    {
        return name;
    }

    public bool IsOfficial()
    {
        return sourceMod.isOfficialContent;
    }
}
