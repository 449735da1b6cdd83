/*
 * Shows one VehicleEntryData in the vehicle picker. Until a load is queued, Update loads at once
 * when a texture is already on the entry or in the picker's prefab-keyed cache; otherwise, once
 * the panel is near the screen, it queues itself into the picker's load queue. A load with no
 * texture renders a 512x512 preview, caches it and hands it to the entries waiting on the same
 * prefab. Toggle and rarity changes go through Select, which adds the vehicle to or removes it
 * from the picker slot at slotIndex and refreshes the team flag and rarity label; clicks and drags
 * with the painting tool apply a disable or a rarity.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Mod = BlockSet.Modding.Methods;

public class VehicleEntryObject : PickerEntryObject, IHasRarityAndToggle, IPointerEnterHandler
{
    public Toggle vehicleToggle;
    public Image toggledBorder;
    public TextMeshProUGUI rarityText;
    public int slotIndex = -1;

    [SerializeField] private RawImage teamActiveFlag, rawImage;
    
    public VehicleEntryData _entry;
    private bool isCastEntryInitialized;
    /// <summary>
    /// The cast result is cached; if entryData is not a VehicleEntryData the cached value is null.
    /// LoadImageAndData clears the flag so the cast is redone with the current entryData.
    /// </summary>
    public VehicleEntryData CastedEntry
    {
        get
        {
            if (!isCastEntryInitialized)
            {
                _entry = entryData as VehicleEntryData;
                isCastEntryInitialized = true;
            }

            return _entry;
        }
    }

    #region Initialize
    private void OnEnable()
    {
        // Skipped until data is assigned.
        if (entryData != null)
        {
            UpdateTeamActiveFlag();
            UpdateVisualRarity();
        }
    }

    protected override void Update()
    {
        if (!queuedLoadImageAndData)
        {
            // A texture already on the entry or in the picker cache is applied at once, with no
            // need to wait for the queue.
            if (CastedEntry.texture != null || ((VehiclePicker)UIPickerBase.instance).cachedTextures.TryGetValue(CastedEntry.prefab, out _))
            {
                LoadImageAndData();
                queuedLoadImageAndData = true;
            }
            else
            {
                rectTransform = (RectTransform)transform;
                var worldPos = rectTransform.localToWorldMatrix.MultiplyPoint(rectTransform.rect.position);
                // The point's world y must lie between minus the panel height and Screen.height;
                // for a panel 200 high, y from -200 up to the screen height counts as visible.
                if (worldPos.y > -rectTransform.rect.height && worldPos.y < Screen.height)
                {
                    // The flag is set before queueing so the panel is queued only once.
                    queuedLoadImageAndData = true;
                    UIPickerBase.QueueLoadData(this);
                }
            }
        }
    }

    public override void LoadImageAndData()
    {
        // Forces CastedEntry to cast entryData again.
        isCastEntryInitialized = false;
        if (CastedEntry.texture != null)
        {
            hasImage = true;
            SetImage();
        }
        else if (((VehiclePicker)UIPickerBase.instance).cachedTextures.TryGetValue(CastedEntry.prefab, out Texture2D textureBuffer))
        {
            CastedEntry.texture = textureBuffer;
            hasImage = true;
            SetImage();
        }
        else
        {
            // A coroutine cannot start on an inactive object; in that case nothing loads, and
            // OnDisable clears the queued flag so Update can try again once the panel is active.
            if (gameObject.activeInHierarchy)
                StartCoroutine(RenderTexture());
        }
    }
    
    private System.Collections.IEnumerator RenderTexture()
    {
        VehiclePicker vehiclePicker = (VehiclePicker)UIPickerBase.instance;
        // A new 512x512 texture is assigned to the entry before rendering into it.
        CastedEntry.texture = new Texture2D(512, 512, TextureFormat.ARGB32, false);

        GamePreview.RenderVehiclePreview(CastedEntry.prefab, -1, CastedEntry.texture);
        // The image, the cache entry and the waiting entries are updated on the next frame.
        yield return null;

        SetImage();

        // Another entry may already have cached this prefab, so an existing cache entry is kept.
        if (!vehiclePicker.cachedTextures.ContainsKey(CastedEntry.prefab))
        {
            vehiclePicker.cachedTextures.Add(CastedEntry.prefab, CastedEntry.texture);
        }

        if (vehiclePicker.waitingEntries.ContainsKey(CastedEntry.prefab))
        {
            foreach (var item in vehiclePicker.waitingEntries[CastedEntry.prefab])
            {
                item.CastedEntry.texture = CastedEntry.texture;
                item.SetImage();
            }
        }

        // Entries waiting on this prefab are served once and then removed.
        vehiclePicker.waitingEntries.Remove(CastedEntry.prefab);

    }

    public void SetImage()
    {
        if (CastedEntry.texture != null)
        {
            rawImage.texture = CastedEntry.texture;
            hasImage = true;
        }

        // Falls back to the mod icon when no preview texture has been set.
        if (!hasImage)
        {
            SetPreviewImageToModIcon();
        }

        SetTitleAndImage(CastedEntry.name);
        UpdateVisualRarity();
        hasLoadedImageAndData = true;
    }
    #endregion

    public void ChangeRarityTier(RarityTier tier)
    {
        CastedEntry.modifiedRarityTier = tier;
        // Select pushes the new tier to the picker only while the toggle is on.
        Select();
    }

    public override void Select()
    {
        // The toggle state decides whether the vehicle is added to or removed from the picker slot
        // at slotIndex.
        if (vehicleToggle.isOn)
        {
            ((VehiclePicker)UIPickerBase.instance).AddVehicle(CastedEntry, slotIndex);
        }
        else
        {
            ((VehiclePicker)UIPickerBase.instance).RemoveVehicle(CastedEntry, slotIndex);
        }

        UpdateTeamActiveFlag();
        UpdateVisualRarity();
    }

    public void UpdateTeamActiveFlag()
    {
        bool isOnTeamOne, isOnTeamTwo;
        VehiclePicker picker = (VehiclePicker)UIPickerBase.instance;
        // Turrets are looked up in the teams' turret slots and vehicles in their vehicle slots,
        // using the type at slotIndex in the picker's sortedTypes, cast to the matching enum.
        if (CastedEntry.isTurret)
        {
            isOnTeamOne = GameManager.instance.gameInfo.team[0].turretSlot[(TurretSpawner.TurretSpawnType)picker.sortedTypes[slotIndex].type].AllPrefabs().Contains(CastedEntry.prefab);
            isOnTeamTwo = GameManager.instance.gameInfo.team[1].turretSlot[(TurretSpawner.TurretSpawnType)picker.sortedTypes[slotIndex].type].AllPrefabs().Contains(CastedEntry.prefab);
        }
        else
        {
            isOnTeamOne = GameManager.instance.gameInfo.team[0].vehicleSlot[(VehicleSpawner.VehicleSpawnType)picker.sortedTypes[slotIndex].type].AllPrefabs().Contains(CastedEntry.prefab); 
            isOnTeamTwo = GameManager.instance.gameInfo.team[1].vehicleSlot[(VehicleSpawner.VehicleSpawnType)picker.sortedTypes[slotIndex].type].AllPrefabs().Contains(CastedEntry.prefab);
        }

        if (!isOnTeamOne && !isOnTeamTwo)
        {
            teamActiveFlag.gameObject.SetActive(false);
            return;
        }

        // On both teams the flag is white; on one team only it takes that team's interface color.
        if (isOnTeamOne && isOnTeamTwo)
        {
            teamActiveFlag.color = Color.white;
        }
        else if (isOnTeamOne)
        {
            teamActiveFlag.color = ColorScheme.interfaceColors[0].normal;
        }
        else if (isOnTeamTwo)
        {
            teamActiveFlag.color = ColorScheme.interfaceColors[1].normal;
        }

        teamActiveFlag.gameObject.SetActive(true);
    }

    #region Visuals

    public void UpdateVisualRarity()
    {
        // A disabled entry shows grey "DISABLED" and keeps its previous border color; the border
        // follows the rarity only while enabled.
        if (!vehicleToggle.isOn)
        {
            rarityText.color = Color.grey;
            rarityText.text = "DISABLED";
        }
        else
        {
            var rarityColor = ColorScheme.GetRarityColor(CastedEntry.modifiedRarityTier);
            rarityText.color = rarityColor;
            rarityText.text = CastedEntry.modifiedRarityTier.ToString();
            toggledBorder.color = rarityColor;
        }
    }
    #endregion

    #region Pointer Down
    public override void OnPointerClick(PointerEventData eventData)
    {
        // A click that ends a painting drag does nothing but reset the drag flag, which happens
        // after every click.
        if (!EntryPaintingTool.isDraging)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                if (EntryPaintingTool.setDisabled)
                {
                    DisableEntry();
                }
                else if (EntryPaintingTool.setRarityEnabled)
                {
                    EnableAndSetRarity(EntryPaintingTool.rarityToSet);
                }
            }
            else
            {
                UIPickerBase.instance.pickerEntryOptions.Show(this);
            }
        }
        EntryPaintingTool.isDraging = false;
    }

    private void OnDisable()
    {
        // Clears the queued flag only if loading never finished, so Update queues the panel again
        // when it is re-enabled.
        if (!hasLoadedImageAndData)
        {
            queuedLoadImageAndData = false;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // While dragging, entering a panel paints it; if both tool flags are set, it is disabled
        // first and then enabled with the rarity.
        if (EntryPaintingTool.isDraging)
        {
            if (EntryPaintingTool.setDisabled)
            {
                DisableEntry();
            }

            if (EntryPaintingTool.setRarityEnabled)
            {
                EnableAndSetRarity(EntryPaintingTool.rarityToSet);
            }
        }
    }

    public void DisableEntry()
    {
        // The toggle is set before Select, which reads it to choose removal.
        IsToggled = false;
        Select();
    }

    public void EnableAndSetRarity(RarityTier rarityToSet)
    {
        // ChangeRarityTier ends in Select, which now sees the toggle on and adds the vehicle with
        // the new tier.
        IsToggled = true;
        ChangeRarityTier(rarityToSet);
    }

    public void PaintAllInCategory()
    {
        // Applies the painting tool to every entry in this panel's slot: disable all, or enable
        // all and set the tool's rarity.
        if (EntryPaintingTool.setDisabled)
        {
            ((VehiclePicker)UIPickerBase.instance).SelectAll(slotIndex, false);
        }
        else
        {
            ((VehiclePicker)UIPickerBase.instance).SelectAll(slotIndex, true);
            ((VehiclePicker)UIPickerBase.instance).EditRarityAll(slotIndex, EntryPaintingTool.rarityToSet);
        }
    }
    #endregion

    #region IRarity Toggle
    public RarityTier RarityTier
    {
        get
        {
            return CastedEntry.modifiedRarityTier;
        }
        // Setting the tier goes through ChangeRarityTier, so it also updates the picker and the
        // visuals.
        set
        {
            ChangeRarityTier(value);
        }
    }

    public bool IsToggled 
    {
        get
        {
            return vehicleToggle.isOn;  
        }
        // Sets only the toggle; the picker is updated by the Select call in DisableEntry and
        // EnableAndSetRarity.
        set
        {
            vehicleToggle.isOn = value; 
        }

    }
    #endregion
}
