/*
 * Builds a vehicle and turret picker for a team loadout screen, with one slot per type listed in
 * sortedTypes. Built-in and mod entries are placed in the slot of their own type. After loading,
 * Update spreads copies of each entry into every other slot of the same category (vehicle or
 * turret) over later frames, and each entry shows whether the picking team allows it in that slot.
 * The header, type, mod, author and rarity filters narrow entryPanels or one slot's list, then
 * pass the result through the search box into UpdateGrid. Toggling an entry adds or removes its
 * prefab on the team under the slot's spawn type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class VehiclePicker : MultipleSlotPicker
{
    /// <summary>
    /// Slots must exist before base.Awake runs, so custom content can be placed into the generated
    /// slots.
    /// </summary>
    protected override void Awake()
    {
        // Registers this picker as the shared picker instance.
        UIPickerBase.instance = this;

        // Records where the "TYPE" option sits in the header dropdown so CheckThroughFilters can
        // show it again. If no option has that exact text, typeDDIndex stays 0.
        foreach(TMP_Dropdown.OptionData option in headerFilterDD.options)
        {
            if(option.text == "TYPE")
            {
                typeDDIndex = headerFilterDD.options.IndexOf(option);
            }
        }
        
        #region Custom Content
        
        // Add custom content slots
        foreach(entryTypes type in sortedTypes)
        {
            // One tag slot per sortedTypes entry, in list order, so slot index, typeDD index and
            // sortedTypes index all refer to the same type.
            CreateTagSlot(type.displayName);
        }
        #endregion
        
        // Base as last so we can try to add the slots we generated from custom content to the built in entries
        base.Awake();
    }

    #region Vehicle Specific Refs
    [Header("Vehicle Specific Refs")]
    [SerializeField] protected NestedButtonDropdown typeDD;
    #endregion
    
    #region Type Filter
    /// <summary>
    /// -1 means no type filter is active. Otherwise it holds an index into sortedTypes chosen in
    /// typeDD.
    /// </summary>
    private int typeFilterValue = -1;
    private int typeDDIndex;
    /// <summary>
    /// Splits slot indices: 0 to 10 are vehicle types and 11 and up are turret types. The filters
    /// compare both slot indices and the one-based slot dropdown value against it.
    /// </summary>
    public const int TURRET_TYPE_THRESHOLD = 11;
    /// <summary>
    /// Order defines slot indices. Each type is stored as a boxed Enum and cast back to the vehicle
    /// or turret enum depending on which side of TURRET_TYPE_THRESHOLD the index falls.
    /// </summary>
    public List<entryTypes> sortedTypes = new List<entryTypes>()
    {
        new entryTypes("CAR", VehicleSpawner.VehicleSpawnType.Jeep),
        new entryTypes("CAR MG", VehicleSpawner.VehicleSpawnType.JeepMachineGun),
        new entryTypes("QUADBIKE", VehicleSpawner.VehicleSpawnType.Quad),
        new entryTypes("TANK", VehicleSpawner.VehicleSpawnType.Tank),
        new entryTypes("APC", VehicleSpawner.VehicleSpawnType.Apc),
        new entryTypes("ATTACK HELI", VehicleSpawner.VehicleSpawnType.AttackHelicopter),
        new entryTypes("TRANSPORT HELI", VehicleSpawner.VehicleSpawnType.TransportHelicopter),
        new entryTypes("ATTACK PLANE", VehicleSpawner.VehicleSpawnType.AttackPlane),
        new entryTypes("BOMBER PLANE", VehicleSpawner.VehicleSpawnType.BomberPlane),
        new entryTypes("ATTACK BOAT", VehicleSpawner.VehicleSpawnType.AttackBoat),
        new entryTypes("TRANSPORT BOAT", VehicleSpawner.VehicleSpawnType.Rhib),
        new entryTypes("MG TURRET", TurretSpawner.TurretSpawnType.MachineGun),
        new entryTypes("ANTI TANK TURRET", TurretSpawner.TurretSpawnType.AntiTank),
        new entryTypes("ANTI AIR TURRET", TurretSpawner.TurretSpawnType.AntiAir),
    };
    
    /// <summary>
    /// Maps a spawn type back to its position in sortedTypes. The numbers must stay in step with
    /// that list, or AddEntry files entries under the wrong slot.
    /// </summary>
    private Dictionary<Enum, int> sortedEnumIndex = new Dictionary<Enum, int>()
    {
        {VehicleSpawner.VehicleSpawnType.Jeep, 0},
        {VehicleSpawner.VehicleSpawnType.JeepMachineGun, 1},
        {VehicleSpawner.VehicleSpawnType.Quad, 2},
        {VehicleSpawner.VehicleSpawnType.Tank, 3},
        {VehicleSpawner.VehicleSpawnType.Apc, 4},
        {VehicleSpawner.VehicleSpawnType.AttackHelicopter, 5},
        {VehicleSpawner.VehicleSpawnType.TransportHelicopter, 6},
        {VehicleSpawner.VehicleSpawnType.AttackPlane, 7},
        {VehicleSpawner.VehicleSpawnType.BomberPlane, 8},
        {VehicleSpawner.VehicleSpawnType.AttackBoat, 9},
        {VehicleSpawner.VehicleSpawnType.Rhib, 10},
        {TurretSpawner.TurretSpawnType.MachineGun, 11},
        {TurretSpawner.TurretSpawnType.AntiTank, 12},
        {TurretSpawner.TurretSpawnType.AntiAir, 13},
    };
    #endregion
    
    /// <summary>
    /// Also clears the type filter, so any caller that resets and then sets typeFilterValue must do
    /// it in that order.
    /// </summary>
    protected override void ResetFilterValues()
    {
        base.ResetFilterValues();
        typeFilterValue = -1;
    }
    
    /// <summary>
    /// Order matters: AddNestedFilterDropdowns attaches these to header toggles 2, 3 and 4 in this
    /// order.
    /// </summary>
    protected override void SetupNestedDropDowns()
    {
        dropdownsToNest.Add(modDD);
        dropdownsToNest.Add(typeDD);
        dropdownsToNest.Add(rarityDD);
    }
    
    /// <summary>
    /// Pairs each built-in type with the default prefab at the same index, so the prefab arrays
    /// must have at least as many items as the type arrays.
    /// </summary>
    protected override List<IPickerEntryData> GetBuiltInEntries()
    {
        List<IPickerEntryData> builtInEntries = new List<IPickerEntryData>();
        for (int i = 0; i < VehicleSpawner.ALL_VEHICLE_TYPES.Length; i++)
        {
            builtInEntries.Add(new VehicleEntryData(VehicleSpawner.ALL_VEHICLE_TYPES[i], null, ActorManager.instance.defaultVehiclePrefabs[i], true));
        }
        for (int i = 0; i < TurretSpawner.ALL_TURRET_TYPES.Length; i++)
        {
            builtInEntries.Add(new VehicleEntryData(TurretSpawner.ALL_TURRET_TYPES[i], null, ActorManager.instance.defaultTurretPrefabs[i], true));
        }
        return builtInEntries;
    }
    
    /// <summary>
    /// Orders mod content by one combined key: vehicles use their enum value, and turrets use their
    /// enum value plus 11. For example, a turret with value 0 gets key 11 and sorts after a vehicle
    /// with value 10.
    /// </summary>
    protected override List<IPickerEntryData> GetCustomEntries()
    {
        List<VehicleEntryData> sortedLoadedVehicleData = new List<VehicleEntryData>();
        
        // Sort any custom content to be placed in the proper slots
        sortedLoadedVehicleData.AddRange(ModManager.instance.loadedVehicleData);
        // List.Sort is not stable, so entries with equal keys may come out in any order.
        sortedLoadedVehicleData.Sort((VehicleEntryData a, VehicleEntryData b) => 
            (a.isTurret ? (int) a.turretType + TURRET_TYPE_THRESHOLD : (int) a.vehicleType).CompareTo(b.isTurret ? (int) b.turretType + TURRET_TYPE_THRESHOLD : (int) b.vehicleType)
        );
    
        // Can't use _CustomEntries because the type isn't compatible.  IPickerEntryData vs VehicleEntryData
        List<IPickerEntryData> customEntries = new List<IPickerEntryData>();
        foreach (VehicleEntryData entry in sortedLoadedVehicleData)
        {
            // Entries without a contentMod keep whatever sourceMod they already have.
            if (entry.contentMod != null)
            {
                entry.sourceMod = entry.contentMod.GetSourceMod();
            }
            customEntries.Add(entry);
        }

        return customEntries;
    }
    
    /// <summary>
    /// Places the original of each entry in its own type's slot and queues it for copying into the
    /// other slots once loading finishes.
    /// </summary>
    protected override void AddEntry(IPickerEntryData _entryData)
    {
        VehicleEntryData entryData = (VehicleEntryData) _entryData;
        entryData.LoadPrefabData();
        
        int index = 0;
        if (entryData.isTurret)
        {
            // Throws if the type has no key in sortedEnumIndex.
            index = sortedEnumIndex[entryData.turretType];
        }
        else
        {
            index = sortedEnumIndex[entryData.vehicleType];
        }

        VehicleEntryObject uiEntry = Instantiate(pickerEntryPrefab, slots[index]).GetComponent<VehicleEntryObject>();
        RectTransform uiEntryRect = (RectTransform) uiEntry.transform;
        // Shifts the new entry 100000 units along x from its laid-out position.
        uiEntryRect.anchoredPosition = new Vector2(uiEntryRect.anchoredPosition.x + 100000, uiEntryRect.anchoredPosition.y);
        uiEntry.entryData = entryData;
        uiEntry.slotIndex = index;
        
        // Sets toggle state and rarity from the picking team's slot configuration before the entry
        // is shown.
        CheckAndSetToggle(uiEntry, index);

        // The slot list is found by display name, so sortedTypes names must match the keys created
        // by CreateTagSlot.
        entriesBySlotType[sortedTypes[index].displayName].Add(uiEntry);
        entryPanels.Add(uiEntry);
        uiEntry.transform.localScale = Vector3.one;
        
        // Groups pending originals by slot so Update can copy one slot's entries per frame.
        if (!scheduledForRender.ContainsKey(index))
        {
            scheduledForRender.Add(index, new List<VehicleEntryObject>());
        }
        scheduledForRender[index].Add(uiEntry);
        nonSearchedFilteredEntries.Add(uiEntry);
    }

    /// <summary>
    /// Opens the gate that lets Update start creating copies, so copying never starts before every
    /// original has been added.
    /// </summary>
    protected override void FinishedAddingEntries()
    {
        SetupPickerFilters();
        
        canStartSpawningCopies = true;

        if (!canSortBeforeAdding)
        {
            SortAllByName();
        }
        
        ForceLayoutUpdate();
    }

    protected override void SetupPickerFilters()
    {
        base.SetupPickerFilters();

        typeDD.ClearOptions();
        // Options follow sortedTypes order, so the index passed to OnTypeFilterUpdate is a
        // sortedTypes index.
        typeDD.AddOptions(sortedTypes.Select(t => t.displayName).ToList(), OnTypeFilterUpdate);
    }

    private bool canStartSpawningCopies = false;
    /// <summary>
    /// Handles one slot group per frame to spread the cost of creating copies. When the last group
    /// is done, it sorts once and turns the filters back on.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        
        #region Copy List Items, Loop over all list items
        if(canStartSpawningCopies && scheduledForRender.Count > 0)
        {
            // First() takes whichever pair the dictionary enumerates first. The same pair is read
            // again for each call, which is valid because nothing is removed until the loop ends.
            for(int i = scheduledForRender.First().Value.Count - 1; i >= 0; i--)
            {
                AddCopiedEntries(scheduledForRender.First().Key, scheduledForRender.First().Value[i]);
            }
            
            scheduledForRender.Remove(scheduledForRender.First().Key);
            
            if (scheduledForRender.Count == 0)
            {
                SortAllByName();
                SetFiltersInteractable(true);
            }
        }
        #endregion
    }

    /// <summary>
    /// For a vehicle, makes a copy in every other vehicle slot (indices below 11). For a turret, it
    /// uses the turret slots. A slot is skipped if it already holds an entry with the same prefab.
    /// </summary>
    private void AddCopiedEntries(int originSlotIndex, VehicleEntryObject originEntry)
    {
        for (int i = 0; i < slots.Count; i++)
        {
            #region Check For Turrets
            // Keeps copies within their own category.
            if (i >= TURRET_TYPE_THRESHOLD && !originEntry.CastedEntry.isTurret)
            {
                continue;
            }
            if (i < TURRET_TYPE_THRESHOLD && originEntry.CastedEntry.isTurret)
            {
                continue;
            }
            #endregion

            if (i == originSlotIndex)
            {
                continue;
            }
            
            #region Check For Duplicates
            bool isDupe = false;
            // Duplicate test is by prefab reference only, so two entries sharing one prefab never
            // both appear in a slot.
            foreach (VehicleEntryObject entryInList in entriesBySlotType[sortedTypes[i].displayName])
            {
                if (entryInList.CastedEntry.prefab == originEntry.CastedEntry.prefab)
                {
                    isDupe = true;
                    break;
                }
            }
            #endregion

            // It's not a turret or a dupe, so create entry
            if (!isDupe)
            {
                VehicleEntryData originEntryData = originEntry.CastedEntry;
                VehicleEntryObject uiEntry = Instantiate(pickerEntryPrefab, slots[i]).GetComponent<VehicleEntryObject>();
                
                if (originEntryData.isTurret)
                {
                    // The copy keeps the origin's own spawn type, not the type of slot i.
                    // FilterBySelectedSlot uses that to hide untoggled copies outside their home
                    // slot.
                    uiEntry.entryData = new VehicleEntryData(originEntryData.turretType, originEntryData.contentMod, originEntryData.prefab, originEntryData.IsOfficial());
                }
                else
                {
                    uiEntry.entryData = new VehicleEntryData(originEntryData.vehicleType, originEntryData.contentMod, originEntryData.prefab, originEntryData.IsOfficial());
                }

                // Manually set the source mod so we don't have to cast again to a ModdedVehicle
                uiEntry.CastedEntry.sourceMod = originEntryData.sourceMod;
                // Prefab data is loaded before the texture is copied, so the origin's texture is
                // the value left on the copy.
                uiEntry.CastedEntry.LoadPrefabData();
                uiEntry.CastedEntry.texture = originEntryData.texture;
                
                uiEntry.slotIndex = i;

                entriesBySlotType[sortedTypes[i].displayName].Add(uiEntry);
                entryPanels.Add(uiEntry);
                uiEntry.transform.localScale = Vector3.one;
                // Copies that are not available for the team in this slot are created inactive.
                // Available ones get the same 100000 x shift as originals.
                if (!CheckAndSetToggle(uiEntry, i))
                {
                    uiEntry.gameObject.SetActive(false);
                }
                else
                {
                    RectTransform uiEntryRect = (RectTransform) uiEntry.transform;
                    uiEntryRect.anchoredPosition = new Vector2(uiEntryRect.anchoredPosition.x + 100000, uiEntryRect.anchoredPosition.y);
                }

            }
        }
    }

    /// <summary>
    /// Always reads team info for TeamConfigPanel.pickingTeam, whatever is passed in. Availability
    /// is checked against slot i's spawn type rather than the entry's own type, so a copy can be on
    /// in one slot and off in another.
    /// </summary>
    private bool CheckAndSetToggle(VehicleEntryObject uiEntry, int i, TeamInfo teamInfo = null)
    {
        teamInfo = GameManager.instance.gameInfo.team[TeamConfigPanel.pickingTeam];

        // The boxed slot type is cast to the turret or vehicle enum according to the entry, so a
        // turret entry must sit in a turret slot.
        bool isAvailable = uiEntry.CastedEntry.isTurret ? teamInfo.turretSlot[(TurretSpawner.TurretSpawnType)sortedTypes[i].type].IsAvailable(uiEntry.CastedEntry.prefab, out RarityTier availableRarityTier) : teamInfo.vehicleSlot[(VehicleSpawner.VehicleSpawnType)sortedTypes[i].type].IsAvailable(uiEntry.CastedEntry.prefab, out availableRarityTier);
        if (isAvailable)
        {
            uiEntry.IsToggled = true;
            // When available, the entry shows the rarity the team has set. Otherwise it falls back
            // to its default tier.
            uiEntry.CastedEntry.modifiedRarityTier = availableRarityTier;
            uiEntry.UpdateTeamActiveFlag();
            uiEntry.UpdateVisualRarity();
            
            return true;
        }
        else
        {
            uiEntry.IsToggled = false;
            uiEntry.CastedEntry.modifiedRarityTier = uiEntry.CastedEntry.defaultRarityTier;
            uiEntry.UpdateTeamActiveFlag();
            uiEntry.UpdateVisualRarity();
        }

        return false;
    }

    public Dictionary<GameObject, Texture2D> cachedTextures = new Dictionary<GameObject, Texture2D>();
    public Dictionary<GameObject, List<VehicleEntryObject>> waitingEntries = new Dictionary<GameObject, List<VehicleEntryObject>>();
    /// <summary>
    /// Slot index to originals still waiting for AddCopiedEntries. It is filled by AddEntry and
    /// emptied one key per frame by Update.
    /// </summary>
    private Dictionary<int, List<VehicleEntryObject>> scheduledForRender = new Dictionary<int, List<VehicleEntryObject>>();
    
    /// <summary>
    /// Puts official entries first (key 0 against 1 for modded), then sorts by name ignoring case.
    /// For example, official "Tank" comes before modded "Apc", and modded "apc" comes before modded
    /// "Bmp".
    /// </summary>
    public override void SortAllByName()
    {
        foreach (KeyValuePair<string, List<PickerEntryObject>> tagSlot in entriesBySlotType)
        {
            tagSlot.Value.Sort(
                (PickerEntryObject a, PickerEntryObject b) => 
                    (!a.entryData.IsOfficial() ? 1 : 0).CompareTo(!b.entryData.IsOfficial() ? 1 : 0) != 0 ? (!a.entryData.IsOfficial() ? 1 : 0).CompareTo(!b.entryData.IsOfficial() ? 1 : 0) : string.Compare(a.entryData.GetName(), b.entryData.GetName(), StringComparison.OrdinalIgnoreCase)
                );
                
            foreach (PickerEntryObject entryInList in tagSlot.Value)
            {
                // Moving each entry to the end in sorted order rebuilds the sibling order under
                // its current parent.
                entryInList.transform.SetAsLastSibling();
            }
        }
        
        // entryPanels is sorted the same way but its transforms are not moved.
        entryPanels.Sort(
            (PickerEntryObject a, PickerEntryObject b) => 
                (!a.entryData.IsOfficial() ? 1 : 0).CompareTo(!b.entryData.IsOfficial() ? 1 : 0) != 0 ? (!a.entryData.IsOfficial() ? 1 : 0).CompareTo(!b.entryData.IsOfficial() ? 1 : 0) : string.Compare(a.entryData.GetName(), b.entryData.GetName(), StringComparison.OrdinalIgnoreCase)
            );
    }
    
    /// <summary>
    /// Does nothing, so single-item sort requests leave order unchanged until SortAllByName runs.
    /// </summary>
    public override void SortInHierarchyByName(PickerEntryObject itemToSort)
    {
    }
    #region Adding Type Filter
    public override void AddNestedFilterDropdowns()
    {
        // Nothing to replace when no dropdowns were registered.
        if (dropdownsToNest.Count == 0)
        {
            return;
        }

        #region Get Toggles
        List<Toggle> childToggles = new List<Toggle>();
        foreach (Toggle childToggle in headerFilterDD.GetComponentsInChildren<Toggle>())
        {
            childToggles.Add(childToggle);
        }
        #endregion
        
        #region ADD NESTED BUTTON DDs
        // Toggle index i+1 receives dropdown i-1. With mod, type and rarity registered, toggles 2,
        // 3 and 4 become nested toggles for them in that order. This needs at least count+2
        // toggles under the header.
        for (int i = 1; i <= dropdownsToNest.Count; i++)
        {
            #region Save values from old toggle
            GameObject uiGo = childToggles[i+1].gameObject;
            ColorBlock colors = childToggles[i+1].colors;
            Graphic graphic = childToggles[i+1].targetGraphic;
            
            // DestroyImmediate removes the old Toggle before a replacement is added to the same
            // GameObject. Colors and graphic are saved first so the new toggle looks the same.
            DestroyImmediate(childToggles[i+1]);
            #endregion
            
            #region Create new nested toggle
            ToggleNested nestedToggle = uiGo.AddComponent<ToggleNested>();
            nestedToggle.nestedDD = dropdownsToNest[i-1];
            nestedToggle.colors = colors;
            nestedToggle.targetGraphic = graphic;
            
            // Back-link so the nested dropdown can reach the toggle that opens it.
            dropdownsToNest[i-1].parentToggle = nestedToggle;
            #endregion
        }
        #endregion
    }
    #endregion
    
    /// <summary>
    /// Reapplies whichever view is active: header index 1 means show all, then an active type
    /// filter, and otherwise the base filters.
    /// </summary>
    protected override bool CheckThroughFilters()
    {
        if (headerFilterDD.value == 1)
        {
            FilterByShowAll();
            return true;
        }

        if (typeFilterValue != -1)
        {
            // Puts the header back on its "TYPE" option without firing its callback, then reruns
            // the type filter.
            headerFilterDD.SetValueWithoutNotify(typeDDIndex);
            OnTypeFilterUpdate(typeFilterValue);
            return true;
        }
        
        return base.CheckThroughFilters();
    }
    
    /// <summary>
    /// Header index 0 view: clears filters, then lists per slot what FilterBySelectedSlot allows.
    /// </summary>
    protected override void DisplayDefaultView(int selected)
    {
        headerFilterDD.SetValueWithoutNotify(0);
        SetMainFilterText("FILTER");
        ResetFilterValues();

        #region Filter by Selected Slot
        // Slot dropdown value 0 means all slots. Any other value is the slot index plus one.
        if(currentSlotDD.value == 0)
        {
            nonSearchedFilteredEntries.Clear();
            for(int i = 0; i < slots.Count; i++)
            {
                nonSearchedFilteredEntries.AddRange(FilterBySelectedSlot(i));
            }
        }
        else
        {
            nonSearchedFilteredEntries = FilterBySelectedSlot(currentSlotDD.value-1);
        }
        #endregion
        
        #region Filter by Search
        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();
        viableEntries = FilterBySearch(searchIF.text, nonSearchedFilteredEntries);
        #endregion
        
        UpdateGrid(viableEntries);
    }

    /// <summary>
    /// Toggled entries always pass. An untoggled entry passes only in the slot of its own spawn
    /// type. For example, an untoggled tank is listed under TANK (index 3) but not under APC.
    /// </summary>
    private List<PickerEntryObject> FilterBySelectedSlot(int selected)
    {
        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();

        foreach (VehicleEntryObject entryInList in entriesBySlotType[sortedTypes[selected].displayName])
        {
            VehicleEntryData entryData = entryInList.CastedEntry;

            if (entryInList.IsToggled)
            {
                viableEntries.Add(entryInList);
            }
            else if (selected < TURRET_TYPE_THRESHOLD && !entryData.isTurret)
            {
                if (entryData.vehicleType == (VehicleSpawner.VehicleSpawnType)sortedTypes[selected].type)
                {
                    viableEntries.Add(entryInList);
                }
            }
            else if (selected >= TURRET_TYPE_THRESHOLD && entryData.isTurret)
            {
                if (entryData.turretType == (TurretSpawner.TurretSpawnType)sortedTypes[selected].type)
                {
                    viableEntries.Add(entryInList);
                }
            }
        }

        return viableEntries;
    }

    /// <summary>
    /// In show-all view the search runs over the current slot scope. Otherwise it runs over the
    /// last filter result kept in nonSearchedFilteredEntries.
    /// </summary>
    public override void SearchBarUpdated(string search)
    {
        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();
        List<PickerEntryObject> list = GetListToCheck();

        if (headerFilterDD.value == 1)
        {
            viableEntries = FilterBySearch(search, list);
        }
        else
        {
            viableEntries = FilterBySearch(search, nonSearchedFilteredEntries);
        }

        UpdateGrid(viableEntries);
    }
    
    /// <summary>
    /// Header index 0 shows the default view, 1 shows all and 5 shows enabled entries. Other values
    /// take no action here.
    /// </summary>
    public override void OnHeaderFilterUpdate(int selected)
    {
        #region Show All
        if(selected == 0)
        {
            DisplayDefaultView(selected);
            return;
        }
        if(selected == 1)
        {
            FilterByShowAll();
            return;
        }
        if(selected == 5)
        {
            ResetFilterValues();
            OnEnabledFilterUpdate();
        }
        #endregion
    }

    /// <summary>
    /// Turns off the slots parent's size fitter and vertical layout group before showing the flat
    /// list.
    /// </summary>
    private void FilterByShowAll()
    {
        slotsParent.GetComponent<ContentSizeFitter>().enabled = false;
        slotsParent.GetComponent<VerticalLayoutGroup>().enabled = false;
        
        SetMainFilterText("ALL VEHICLE TYPES");
        ResetFilterValues();

        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();
        // A copy of every entry becomes the unsearched base for later search updates, even when
        // one slot is selected.
        nonSearchedFilteredEntries = entryPanels.ToList();
        if(currentSlotDD.value == 0)
        {
            viableEntries = FilterBySearch(searchIF.text, entryPanels);
        }
        else
        {
            viableEntries = FilterBySearch(searchIF.text, entriesBySlotType[sortedTypes[currentSlotDD.value-1].displayName]);
        }
        
        UpdateGrid(viableEntries);
    }
    
    /// <summary>
    /// The counter i is used as the slot index, so this relies on entriesBySlotType enumerating in
    /// the order the slots were created in Awake.
    /// </summary>
    protected override void CheckTeamLoadout()
    {
        TeamInfo teamInfo = GameManager.instance.gameInfo.team[TeamConfigPanel.pickingTeam];

        int i = 0;
        foreach (KeyValuePair<string, List<PickerEntryObject>> item in entriesBySlotType)
        {
            foreach (VehicleEntryObject obj in item.Value)
            {
                CheckAndSetToggle(obj, i, teamInfo);
            }
            i++;
        }
    }

    #region Filters
    /// <summary>
    /// Lists toggled entries in the current scope that fit the slot and type filter.
    /// </summary>
    protected override List<PickerEntryObject> FilterByEnabled()
    {
        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();
        List<PickerEntryObject> list = GetListToCheck();
        
        foreach (VehicleEntryObject entryInList in list)
        {
            if (IsRightSlotType(entryInList))
            {
                if(entryInList.IsToggled)
                {
                    viableEntries.Add(entryInList);
                }
            }
        }
        
        return viableEntries;
    }

    protected override List<PickerEntryObject> FilterByMod(string selected)
    {
        List<PickerEntryObject> list = GetListToCheck();
        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();
        
        foreach (VehicleEntryObject entryInList in list)
        {
            if (IsRightSlotType(entryInList))
            {
                // "OFFICIAL" selects official content. Any other text, or an unofficial entry
                // under "OFFICIAL", is matched against the entry's mod title.
                if(selected == "OFFICIAL" && entryInList.entryData.IsOfficial())
                {
                    viableEntries.Add(entryInList);
                }
                else
                {
                    if (HasModTitle(entryInList.entryData, selected))
                    {
                        viableEntries.Add(entryInList);
                    }
                }
            }
        }
        
        return viableEntries;
    }
    /// <summary>
    /// Unlike the other filters, this does not apply IsRightSlotType. Non-official choices match on
    /// the entry's mod author ID.
    /// </summary>
    protected override List<PickerEntryObject> FilterByAuthor(ModInformation selectedMod)
    {
        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();
        List<PickerEntryObject> list = GetListToCheck();
        
        if (selectedMod.isOfficialContent)
        {
            foreach (PickerEntryObject entryInList in list)
            {
                if(entryInList.entryData.IsOfficial())
                {
                    viableEntries.Add(entryInList);
                }
            }
        }
        else
        {
            foreach(PickerEntryObject entryInList in list)
            {
                if(entryInList.entryData.GetMod().authorID == selectedMod.authorID)
                {
                    viableEntries.Add(entryInList);
                }
            }
        }

        return viableEntries;
    }
    /// <summary>
    /// Header index 3 is set without notify to mark the type filter as active. The reset must come
    /// before typeFilterValue is stored, because ResetFilterValues sets it back to -1.
    /// </summary>
    public void OnTypeFilterUpdate(int selected)
    {
        ForceHideFilterDropdown();
        headerFilterDD.SetValueWithoutNotify(3);
        
        SetMainFilterText("TYPE: " +  sortedTypes[selected].displayName);
        ResetFilterValues();
        typeFilterValue = selected;

        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();
        
        nonSearchedFilteredEntries = FilterByType(selected);
        viableEntries = FilterBySearch(searchIF.text, nonSearchedFilteredEntries);
               
        UpdateGrid(viableEntries);
    }
    /// <summary>
    /// When the view is all slots or a vehicle slot (dropdown 1 to 11) and a vehicle type is
    /// selected, entries must match vehicleType. Every other case compares turretType.
    /// </summary>
    protected List<PickerEntryObject> FilterByType(int selected)
    {
        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();
        List<PickerEntryObject> list = GetListToCheck();

        foreach (VehicleEntryObject entryInList in list)
        {
            if (IsRightSlotType(entryInList))
            {
                VehicleEntryData entryData = entryInList.CastedEntry;

                // Dropdown values up to 11 are slot indices 0 to 10, which are the vehicle slots.
                if (currentSlotDD.value == 0 || currentSlotDD.value <= TURRET_TYPE_THRESHOLD)
                {
                    // Vehicle
                    if (selected < TURRET_TYPE_THRESHOLD)
                    {
                        if (entryData.vehicleType != (VehicleSpawner.VehicleSpawnType)sortedTypes[selected].type)
                        {
                            continue;
                        }

                        viableEntries.Add(entryInList);
                        continue;
                    }
                }
                    
                if (entryData.turretType == (TurretSpawner.TurretSpawnType)sortedTypes[selected].type)
                {
                    viableEntries.Add(entryInList);
                }
            }
        }

        return viableEntries;
    }
    /// <summary>
    /// Only toggled entries are counted. Their team rarity tier is compared as an integer with the
    /// dropdown index.
    /// </summary>
    protected override List<PickerEntryObject> FilterByRarity(int selected)
    {
        List<PickerEntryObject> list = GetListToCheck();
        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();

        foreach (VehicleEntryObject entryInList in list)
        {
            if (IsRightSlotType(entryInList))
            {
                if(entryInList.IsToggled == true && (int) entryInList.CastedEntry.modifiedRarityTier == selected)
                {
                    viableEntries.Add(entryInList);
                }
            }
        }

        return viableEntries;
    }
    #endregion

    /// <summary>
    /// A null list, or one as long as entryPanels, counts as showing everything. In that case every
    /// entry that fits the slot type is re-parented and activated.
    /// </summary>
    protected override void UpdateGrid(List<PickerEntryObject> viableEntries)
    {
        #region Accounting for All
        if (viableEntries == null || viableEntries.Count == entryPanels.Count)
        {
            foreach(VehicleEntryObject entryInList in entryPanels)
            {
                if (IsRightSlotType(entryInList))
                {
                    if (currentSlotDD.value == 0)
                    {
                        // In all-slots view each entry goes back under its own slot and the slot's
                        // container is switched on. In a single-slot view, entries go into the
                        // flat contentRect.
                        slots[entryInList.slotIndex].parent.gameObject.SetActive(true);
                        entryInList.transform.SetParent(slots[entryInList.slotIndex]);
                    }
                    else
                    {
                        entryInList.transform.SetParent(contentRect);
                    }

                    entryInList.gameObject.SetActive(true);
                }
            }
            
            noEntriesFoundPanel.SetActive(false);
            
            ForceLayoutUpdate();
            SortAllByName();
            
            return;
        }
        #endregion
        
        #region Turn all entries off that are off, Parent ones to correct parent that are off
        // Reverses the caller's list in place. The loop below walks it backwards, so entries are
        // still processed in their original order.
        viableEntries?.Reverse();

        foreach(PickerEntryObject entryInList in entryPanels)
        {
            // Contains is a linear search, so this pass grows with entries squared.
            if(!viableEntries.Contains(entryInList))
            {
                entryInList.gameObject.SetActive(false);
            }
        }
        #endregion
      
        #region Readjust Empty Slots
        // All slot containers are hidden first. The loop below shows again only those that receive
        // a visible entry.
        foreach(RectTransform slot in slots)
        {
            if(slot.parent.gameObject.activeSelf)
            {
                slot.parent.gameObject.SetActive(false);
            }
        }
        #endregion
      
        #region Parent and turn on new valid ones
        for(int i = viableEntries.Count -1; i >= 0; i--)
        {
            VehicleEntryObject vehicleEntry = viableEntries[i] as VehicleEntryObject;
            if(currentSlotDD.value == 0 && vehicleEntry.transform != slots[vehicleEntry.slotIndex])
            {
                if (!slots[vehicleEntry.slotIndex].parent.gameObject.activeInHierarchy)
                {
                   slots[vehicleEntry.slotIndex].parent.gameObject.SetActive(true); 
                }
                
                vehicleEntry.transform.SetParent(slots[vehicleEntry.slotIndex]);
            }
            else if (vehicleEntry.transform.parent != contentRect)
            {
                vehicleEntry.transform.SetParent(contentRect);
            }

            if (!vehicleEntry.gameObject.activeSelf)
            {
                vehicleEntry.gameObject.SetActive(true);
            }
        }
        #endregion
        
        #region No Results Panel
        if (viableEntries.Count == 0)
        {
            noEntriesFoundPanel.SetActive(true);
        }
        else
        {
            noEntriesFoundPanel.SetActive(false);
        }
        #endregion
        
        // Layout is refreshed before sorting so the restored parents are settled when sibling
        // order is rebuilt.
        ForceLayoutUpdate();
        SortAllByName();
    }

    /// <summary>
    /// Only entries currently active in the hierarchy of that slot are changed, so hidden and
    /// filtered-out entries keep their state.
    /// </summary>
    public void SelectAll(int slotIndex, bool isOn)
    {
        #region Per Vehicle
        foreach (VehicleEntryObject entryInList in entriesBySlotType[sortedTypes[slotIndex].displayName])
        {
            if (entryInList.gameObject.activeInHierarchy)
            {
                entryInList.IsToggled = isOn;
                entryInList.Select();
            }
        }
        #endregion
    }

    /// <summary>
    /// Only visible, already toggled entries in the slot take the new rarity.
    /// </summary>
    public void EditRarityAll(int slotIndex, RarityTier newRarity)
    {
        #region Modify onScreen Vehicle
        foreach (VehicleEntryObject entryInList in entriesBySlotType[sortedTypes[slotIndex].displayName])
        {
            if (entryInList.gameObject.activeInHierarchy && entryInList.IsToggled)
            {
                entryInList.IsToggled = true;
                entryInList.ChangeRarityTier(newRarity);
            }
        }
        #endregion
    }

    /// <summary>
    /// Returns the shared list itself, not a copy, so callers that mutate it change picker state.
    /// </summary>
    protected override List<PickerEntryObject> GetListToCheck()
    {
        if (currentSlotDD.value == 0)
        {
            return entryPanels;
        }
        else
        {
            return entriesBySlotType[sortedTypes[currentSlotDD.value - 1].displayName];
        }
    }

    /// <summary>
    /// All-slots view: everything passes without a type filter, otherwise only entries in the
    /// filter's category. Single-slot view: the dropdown value and the chosen index must both be in
    /// the entry's category. For example, dropdown 12 is slot 11 (MG TURRET), and 12 &gt; 11 lets
    /// only turrets through.
    /// </summary>
    protected override bool IsRightSlotType(PickerEntryObject _entryObject)
    {
        VehicleEntryObject entry = _entryObject as VehicleEntryObject;

        if (currentSlotDD.value == 0)
        {
            if (typeFilterValue == -1)
            {
                return true;
            }

            if (typeFilterValue >= TURRET_TYPE_THRESHOLD && entry.CastedEntry.isTurret || typeFilterValue < TURRET_TYPE_THRESHOLD && !entry.CastedEntry.isTurret)
            {
                return true;
            }
        }
        else
        {
            int slotIndex = typeFilterValue == -1 ? currentSlotDD.value - 1 : typeFilterValue;
            if (currentSlotDD.value > TURRET_TYPE_THRESHOLD && slotIndex >= TURRET_TYPE_THRESHOLD && entry.CastedEntry.isTurret ||
                currentSlotDD.value <= TURRET_TYPE_THRESHOLD && slotIndex < TURRET_TYPE_THRESHOLD && !entry.CastedEntry.isTurret)
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Registers the prefab under the slot's spawn type, which for a copy differs from the entry's
    /// own type.
    /// </summary>
    public void AddVehicle(VehicleEntryData vehicleEntry, int slotIndex)
    {
        if (vehicleEntry.isTurret)
        {
            TeamConfigPanel.instance.AddTurretToTeam(TeamConfigPanel.pickingTeam, (TurretSpawner.TurretSpawnType)sortedTypes[slotIndex].type, vehicleEntry.modifiedRarityTier, vehicleEntry.prefab);
        }
        else
        {
            TeamConfigPanel.instance.AddVehicleToTeam(TeamConfigPanel.pickingTeam, (VehicleSpawner.VehicleSpawnType)sortedTypes[slotIndex].type, vehicleEntry.modifiedRarityTier, vehicleEntry.prefab);
        }
    }
        
    /// <summary>
    /// Removes using the current modified rarity, which must still match what was added.
    /// </summary>
    public void RemoveVehicle(VehicleEntryData vehicleEntry, int slotIndex)
    {
        if (vehicleEntry.isTurret)
        {
            TeamConfigPanel.instance.RemoveTurretFromTeam(TeamConfigPanel.pickingTeam, (TurretSpawner.TurretSpawnType)sortedTypes[slotIndex].type, vehicleEntry.modifiedRarityTier, vehicleEntry.prefab);
        }
        else
        {
            TeamConfigPanel.instance.RemoveVehicleFromTeam(TeamConfigPanel.pickingTeam, (VehicleSpawner.VehicleSpawnType)sortedTypes[slotIndex].type, vehicleEntry.modifiedRarityTier, vehicleEntry.prefab);
        }
    }

    /// <summary>
    /// After the reset, the team loadout is rechecked in all-slots view, and the slot view is
    /// rebuilt for the current slot.
    /// </summary>
    public override void ClearFilters()
    {
        headerFilterDD.value = 0;
        searchIF.text = "";
        ResetFilterValues();
        SetMainFilterText("FILTER");
        
        if(currentSlotDD.value == 0)
            CheckTeamLoadout();

        OnSlotTypeChanged(currentSlotDD.value);
    }

    /// <summary>
    /// Mirrors every entry onto the other team. This assumes exactly two teams, 0 and 1. Toggled
    /// entries are added with their current rarity. Untoggled ones are removed using their default
    /// rarity.
    /// </summary>
    public override void CopyToOtherTeam()
    {
        int otherTeam = (TeamConfigPanel.pickingTeam == 0) ? 1 : 0;
        
        foreach (VehicleEntryObject entryOnScreen in entryPanels)
        {
            if (entryOnScreen.IsToggled)
            {
                if (entryOnScreen.CastedEntry.isTurret)
                {
                    TeamConfigPanel.instance.AddTurretToTeam(otherTeam, (TurretSpawner.TurretSpawnType)sortedTypes[entryOnScreen.slotIndex].type, entryOnScreen.CastedEntry.modifiedRarityTier, entryOnScreen.CastedEntry.prefab);
                }
                else
                {
                    TeamConfigPanel.instance.AddVehicleToTeam(otherTeam, (VehicleSpawner.VehicleSpawnType)sortedTypes[entryOnScreen.slotIndex].type, entryOnScreen.CastedEntry.modifiedRarityTier, entryOnScreen.CastedEntry.prefab);
                }
            }
            else
            {
                if (entryOnScreen.CastedEntry.isTurret)
                {
                    TeamConfigPanel.instance.RemoveTurretFromTeam(otherTeam, (TurretSpawner.TurretSpawnType)sortedTypes[entryOnScreen.slotIndex].type, entryOnScreen.CastedEntry.defaultRarityTier, entryOnScreen.CastedEntry.prefab);
                }
                else
                {
                    TeamConfigPanel.instance.RemoveVehicleFromTeam(otherTeam, (VehicleSpawner.VehicleSpawnType)sortedTypes[entryOnScreen.slotIndex].type, entryOnScreen.CastedEntry.defaultRarityTier, entryOnScreen.CastedEntry.prefab);
                }
            }
            entryOnScreen.UpdateTeamActiveFlag();
        }
        
        copySuccessText.SetActive(true);
        // The confirmation text is hidden again after 2 seconds.
        Invoke(nameof(HideCopyText), 2);
    }
    
    /// <summary>
    /// Pairs a slot label with its spawn type. The type field holds either a vehicle or a turret
    /// enum.
    /// </summary>
    public struct entryTypes
    {
        public string displayName;
        public Enum type;

        public entryTypes(string displayName, Enum type)
        {
            this.displayName = displayName;
            this.type = type;
        }
    }
}
