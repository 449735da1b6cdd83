/*
 * Shows every weapon as a toggleable tile in a picker and keeps those tiles in step with the
 * picking team's weapon loadout. WeaponPicker creates one tile for each tag a weapon has and
 * groups the tiles under a slot per upper-cased tag. It also filters, sorts and re-parents the
 * tiles for the slot dropdown and the header filters. A tile's toggle and rarity change through
 * clicks, through drag painting driven by EntryPaintingTool flags, or through the options pop-up.
 * Select then hands the change to WeaponPicker.AddWeapon or RemoveWeapon, which update
 * TeamConfigPanel and redraw every tile showing that weapon, since those tiles share one
 * WeaponEntry and its modifiedTier. PlayerHasAllWeapons only sets a game-mode flag on Awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A tile for one weapon under one tag; a weapon with three tags gets three tiles that share its
/// WeaponEntry.
/// </summary>
public class WeaponEntryObject : PickerEntryObject, IHasRarityAndToggle, UnityEngine.EventSystems.IPointerEnterHandler
{
    /// <summary>
    /// Position of this tile's tag among the entriesBySlotType keys, which is also its index into
    /// slots; AddEntry sets it, and it is -1 before that.
    /// </summary>
    public int slotIndex = -1;
    public UnityEngine.UI.Toggle weaponToggle;
    public UnityEngine.UI.Image toggledBorder;
    public UnityEngine.UI.RawImage toggledstar;
    public TMPro.TextMeshProUGUI rarityText;

    [SerializeField] GameObject playerOnlyObj;
    [SerializeField] RawImage teamActiveFlag;

    /// <summary>
    /// Cached result of casting entryData, null if entryData is not a WeaponEntry. LoadImageAndData
    /// clears the flag so that a replaced entryData is cast again.
    /// </summary>
    WeaponManager.WeaponEntry _entry;
    bool isCastEntryInitialized = false;
    public WeaponManager.WeaponEntry CastedEntry
    {
        get
        {
            if (!isCastEntryInitialized)
            {
                _entry = entryData as WeaponManager.WeaponEntry;
                isCastEntryInitialized = true;
            }

            return _entry;
        }
    }

    protected void OnEnable()
    {
        // Skipped until LoadImageAndData has run, since CastedEntry needs entryData; afterwards
        // each re-enable re-applies the current tier and toggle to the visuals.
        if (hasLoadedImageAndData)
        {
            SetRarityAndToggle(this.CastedEntry.modifiedTier, IsToggled);
        }
    }

    public override void LoadImageAndData()
    {
        // Forces a fresh cast of whatever entryData now holds.
        isCastEntryInitialized = false;
        // only weapons have a custom icon
        if (CastedEntry.uiSprite != null)
        {
            image = CastedEntry.uiSprite;
        }
        else
        {
            this.SetPreviewImageToModIcon();
        }
        SetTitleAndImage(CastedEntry.GetName());

        // Marked player-only when neither AI flag allows use by AI.
        if (!CastedEntry.usableByAi && !CastedEntry.usableByAiAllowOverride)
        {
            playerOnlyObj.SetActive(true);
        }

        // Passes the tile's own toggle state back, so loading only refreshes the visuals and the
        // team flag.
        SetRarityAndToggle(this.CastedEntry.modifiedTier, IsToggled);
        hasLoadedImageAndData = true;
    }

    /// <summary>
    /// Changes visuals only: the tier goes into the shared WeaponEntry, but the team loadout is not
    /// touched, which is why CheckTeamLoadout uses this to mirror the loadout.
    /// </summary>
    public void SetRarityAndToggle(RarityTier tier, bool isOn)
    {
        this.CastedEntry.modifiedTier = tier;
        weaponToggle.isOn = isOn;
        UpdateTeamActiveFlag();
        this.UpdateVisualRarity();
    }

    /// <summary>
    /// Commits the toggle to the picking team: a tile that is on is added with its current
    /// modifiedTier, and a tile that is off is removed.
    /// </summary>
    public override void Select()
    {
        if (weaponToggle.isOn)
        {
            (UIPickerBase.instance as WeaponPicker).AddWeapon(this.CastedEntry);
        }
        else
        {
            (UIPickerBase.instance as WeaponPicker).RemoveWeapon(this.CastedEntry);
        }

        UpdateTeamActiveFlag();
        UpdateVisualRarity();
    }

    /// <summary>
    /// Setting RarityTier goes through ChangeRarityTier and so commits to the loadout. Setting
    /// IsToggled only flips the toggle, so callers follow it with Select or ChangeRarityTier.
    /// </summary>
    public RarityTier RarityTier { get { return this.CastedEntry.modifiedTier; } set { this.ChangeRarityTier(value); } }
    public bool IsToggled { get { return this.weaponToggle.isOn; } set { this.weaponToggle.isOn = value; } }

    public void UpdateTeamActiveFlag()
    {
        // Team 0 and team 1 are checked separately. If neither team has the weapon the flag is
        // hidden, if both have it the flag is white, and if only one has it the flag takes that
        // team's interface colour.
        bool blueTeamHasEntry = GameManager.instance.gameInfo.team[0].availableWeapons.Contains(CastedEntry);
        bool redTeamHasEntry = GameManager.instance.gameInfo.team[1].availableWeapons.Contains(CastedEntry);

        if(!blueTeamHasEntry && !redTeamHasEntry)
        {
            teamActiveFlag.gameObject.SetActive(false);
            return;
        }
       
        if(blueTeamHasEntry && redTeamHasEntry)
        {
            teamActiveFlag.color = Color.white;
        }
        else if(blueTeamHasEntry)
        {
            teamActiveFlag.color = ColorScheme.interfaceColors[0].normal;
        }
        else if(redTeamHasEntry)
        {
            teamActiveFlag.color = ColorScheme.interfaceColors[1].normal;
        }
        teamActiveFlag.gameObject.SetActive(true);
    }

    /// <summary>
    /// The tier is stored even when the toggle is off, in which case Select removes the weapon
    /// instead of adding it.
    /// </summary>
    public void ChangeRarityTier(RarityTier tier)
    {
        this.CastedEntry.modifiedTier = tier;
        this.Select();
    }

    #region Visuals
    public void UpdateVisualRarity()
    {
        // disable the visual state of the rarity tier
        if (!this.weaponToggle.isOn)
        {
            this.rarityText.color = Color.grey;
            this.rarityText.text = "DISABLED";
            return;
        }

        Color c = ColorScheme.GetRarityColor(CastedEntry.modifiedTier);

        rarityText.color = c;
        // The enum name is shown as the rarity text.
        rarityText.text = this.CastedEntry.modifiedTier.ToString();

        toggledBorder.color = c;
    }
    #endregion

    #region Drag Painting
    public override void OnPointerClick(PointerEventData eventData)
    {
        // A click that ends a drag does nothing here, because OnPointerEnter already painted
        // during the drag. The flag is cleared either way, so the next plain click is handled.
        if (!EntryPaintingTool.isDraging)
        {
            // A left click applies the current paint mode, and with neither mode set it does
            // nothing. Any other button opens the options pop-up for this tile.
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                if (EntryPaintingTool.setDisabled)
                {
                    IsToggled = false;
                    Select();
                }
                else if (EntryPaintingTool.setRarityEnabled)
                {
                    IsToggled = true;
                    ChangeRarityTier(EntryPaintingTool.rarityToSet);
                }
            }
            else
            {
                UIPickerBase.instance.pickerEntryOptions.Show(this);
            }
        }

        EntryPaintingTool.isDraging = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Painting on hover happens only while a drag is in progress. If both modes were set, the
        // tile is disabled and then enabled with the rarity, so it ends up enabled.
        if (EntryPaintingTool.isDraging)
        {
            if (EntryPaintingTool.setDisabled)
            {
                this.DisableEntry();
            }
            if (EntryPaintingTool.setRarityEnabled)
            {
                this.EnableAndSetRarity(EntryPaintingTool.rarityToSet);
            }
        }
    }

    public void EnableAndSetRarity(RarityTier rarityToSet)
    {
        IsToggled = true;
        ChangeRarityTier(rarityToSet);
    }

    public void DisableEntry()
    {
        IsToggled = false;
        Select();
    }
    #endregion
    #region Picker Options Pop-up Methods
    /// <summary>
    /// Applies the paint mode to every visible tile in this tile's tag slot. Enabling switches them
    /// on first, because EditRarityAll only changes tiles that are already toggled.
    /// </summary>
    public void PaintAllInCategory()
    {
        if(EntryPaintingTool.setDisabled)
        {
            (UIPickerBase.instance as WeaponPicker).SelectAll(slotIndex, false);
        }

        if(EntryPaintingTool.setRarityEnabled)
        {
            (UIPickerBase.instance as WeaponPicker).SelectAll(slotIndex, true);
            (UIPickerBase.instance as WeaponPicker).EditRarityAll(slotIndex, EntryPaintingTool.rarityToSet);
        }
    }
    #endregion Picker Options Pop-up Methods
}

/// <summary>
/// Picker for weapons, stored as UIPickerBase.instance so that tiles reach it by casting that
/// instance.
/// </summary>
public class WeaponPicker : MultipleSlotPicker
{
    protected override void Awake()
    {
        UIPickerBase.instance = this;
        SetupWeaponTags();
        // add a slot selector for each official tag
        foreach(string slotName in WeaponManager.OFFICIAL_WEAPON_TAGS)
        {
            this.CreateTagSlot(slotName);
        }
        base.Awake();
    }

    void SetupWeaponTags()
    {
        // initialize tags
        for (int i = 0; i <= 3; i++)
        {
            List<string> buildList;
            WeaponManager.GetWeaponTagDictionary((WeaponManager.WeaponSlot)i, WeaponManager.OFFICIAL_WEAPON_TAGS, out buildList);
        }
    }

    protected override List<IPickerEntryData> GetBuiltInEntries()
    {
        // Flattens every built-in category's weapons into one list, in category order.
        return new List<IPickerEntryData>(
            WeaponManager.instance.builtInWeapons.SelectMany(c => c.weapons));
    }

    protected override List<IPickerEntryData> GetCustomEntries()
    {
        // get custom ones
        List<IPickerEntryData> customEntries = new List<IPickerEntryData>(WeaponManager.instance.allWeapons.Where(w => !w.sourceMod.isOfficialContent));
        customEntries.Sort((a, b)=>
        {
            var tagsA = (a as WeaponManager.WeaponEntry).tags;
            var tagsB = (b as WeaponManager.WeaponEntry).tags;

            // Example: with official tags [A, B, C], a weapon tagged C and B gets 1 and sorts
            // before one tagged C alone, which gets 2. A weapon with no official tag keeps
            // int.MaxValue and sorts last. List.Sort is not stable, so entries with equal keys
            // keep no set order.
            int aIdx = int.MaxValue;
            foreach (var tag in tagsA)
            {
                if (WeaponManager.OFFICIAL_WEAPON_TAGS.Contains(tag))
                {
                    var tagIdx = WeaponManager.OFFICIAL_WEAPON_TAGS.IndexOf(tag);
                    if(tagIdx < aIdx)
                    {
                        aIdx = tagIdx;
                    }
                }
            }
            int bIdx = int.MaxValue;
            foreach (var tag in tagsB)
            {
                if (WeaponManager.OFFICIAL_WEAPON_TAGS.Contains(tag))
                {
                    var tagIdx = WeaponManager.OFFICIAL_WEAPON_TAGS.IndexOf(tag);
                    if (tagIdx < bIdx)
                    {
                        bIdx = tagIdx;
                    }
                }
            }

            return aIdx.CompareTo(bIdx);
        });

        return customEntries;
    }

    protected override void AddEntry(IPickerEntryData _entryData)
    {
        var entry = _entryData as WeaponManager.WeaponEntry;
        // Every added weapon starts at its default tier, dropping any tier set earlier.
        entry.modifiedTier = entry.defaultTier;

        // for each tag this weapon has
        foreach (var tag in (_entryData as WeaponManager.WeaponEntry).tags)
        {
            // Tags are upper-cased, so the same tag written in different cases shares one slot.
            string upperTag = tag.ToUpper();

            // first, if does not exist, create a slot
            if (!entriesBySlotType.ContainsKey(upperTag))
            {
                this.CreateTagSlot(upperTag);
            }

            var newEntryObject = Instantiate(pickerEntryPrefab).GetComponent<WeaponEntryObject>();
            newEntryObject.entryData = _entryData;
            newEntryObject.LoadImageAndData();
            entriesBySlotType[upperTag].Add(newEntryObject);
            entryPanels.Add(newEntryObject);
            // Turning the object off and on runs OnEnable again now that the data is loaded, which
            // refreshes the tier and toggle visuals.
            newEntryObject.gameObject.SetActive(false);
            newEntryObject.gameObject.SetActive(true);

            // set the entry's parent to its slot
            int keyIndex = 0;
            foreach(var key in entriesBySlotType.Keys)
            {
                if(key == upperTag)
                {
                    newEntryObject.slotIndex = keyIndex;
                    newEntryObject.transform.SetParent(this.slots[keyIndex]);
                    // SetParent keeps world transforms by default, which can leave a scale other
                    // than one under the new parent.
                    newEntryObject.transform.localScale = Vector3.one;
                }
                keyIndex++;
            }
        }
        ForceLayoutUpdate();
    }

    public override void SortInHierarchyByName(PickerEntryObject itemToSort)
    {
        // Returns at once while canSortBeforeAdding is false.
        if (canSortBeforeAdding == false)
        {
            return;
        }

        foreach (string key in entriesBySlotType.Keys)
        {
            // sort the respective entry panels list
            entriesBySlotType[key].Sort(
                delegate (PickerEntryObject a, PickerEntryObject b)
                {
                    // Official entries map to 0 and custom ones to 1, so official entries come
                    // first; ties fall back to a case-insensitive ordinal compare of names.
                    int ret = (a.entryData.IsOfficial() ? 0 : 1).CompareTo(b.entryData.IsOfficial() ? 0 : 1);

                    if (ret != 0)
                        return ret;

                    return String.Compare(a.entryData.GetName(), b.entryData.GetName(), StringComparison.OrdinalIgnoreCase);
                }
            );

            // get the index of the entry we just added
            int idx = entriesBySlotType[key].IndexOf(itemToSort);
            // no need to update unless it's an entry we changed
            if (itemToSort.transform.GetSiblingIndex() != idx && idx != -1)
            {
                itemToSort.transform.SetSiblingIndex(idx);
            }
        }

        // update the contiguous list if we're maintaining one
        entryPanels.Sort(
            delegate (PickerEntryObject a, PickerEntryObject b)
            {
                //https://stackoverflow.com/a/3570335/10798634
                // sort by official first, then user-created, then sort by name
                // converting from bool to int because true > false, so we need to reverse
                int ret = (a.entryData.IsOfficial() ? 0 : 1).CompareTo(b.entryData.IsOfficial() ? 0 : 1);

                if (ret != 0)
                    //since items were not categorized by official, sort by item name
                    return ret;

                return String.Compare(a.entryData.GetName(), b.entryData.GetName(), StringComparison.OrdinalIgnoreCase);
            }
        );
    }

    public override void SortAllByName()
    {
        foreach (string key in entriesBySlotType.Keys)
        {
            entriesBySlotType[key].Sort(
            delegate (PickerEntryObject a, PickerEntryObject b)
            {
                //https://stackoverflow.com/a/3570335/10798634
                // sort by official first, then user-created, then sort by name
                // converting from bool to int because true > false, so we need to reverse
                int ret = (a.entryData.IsOfficial() ? 0 : 1).CompareTo(b.entryData.IsOfficial() ? 0 : 1);

                if (ret != 0)
                    //since items were not categorized by official, sort by item name
                    return ret;

                return String.Compare(a.entryData.GetName(), b.entryData.GetName(), StringComparison.OrdinalIgnoreCase);
            }
            );

            // set their order in hierarchy
            foreach (PickerEntryObject item in entriesBySlotType[key])
            {
                item.transform.SetAsLastSibling();
            }
        }

        // also sort entry panels
        entryPanels.Sort(
            delegate (PickerEntryObject a, PickerEntryObject b)
            {
                //https://stackoverflow.com/a/3570335/10798634
                // sort by official first, then user-created, then sort by name
                // converting from bool to int because true > false, so we need to reverse
                int ret = (a.entryData.IsOfficial() ? 0 : 1).CompareTo(b.entryData.IsOfficial() ? 0 : 1);

                if (ret != 0)
                    //since items were not categorized by official, sort by item name
                    return ret;

                return String.Compare(a.entryData.GetName(), b.entryData.GetName(), StringComparison.OrdinalIgnoreCase);
            }
        );
    }

    protected override void CheckTeamLoadout()
    {
        // pickingTeam indexes team, so only the team currently being edited is read.
        TeamInfo playerTeam = GameManager.instance.gameInfo.team[TeamConfigPanel.pickingTeam];
        // disable/enable weapons based on current team loadout
        foreach (WeaponEntryObject entryPanel in entryPanels)
        {
            // The lookup is by WeaponEntry, so tiles sharing a weapon all get the same result.
            // Weapons the team lacks fall back to their default tier and are shown off.
            if (playerTeam.availableWeapons.IsAvailable(entryPanel.CastedEntry, out RarityTier r))
            {
                entryPanel.SetRarityAndToggle(r, true);
            }
            else
            {
                entryPanel.SetRarityAndToggle(entryPanel.CastedEntry.defaultTier, false);
            }
        }
    }

    #region FILTERING
    protected override void DisplayDefaultView(int selected)
    {
        // reset the header filter to show the default list
        headerFilterDD.SetValueWithoutNotify(0);
        this.SetMainFilterText("FILTER");
        ResetFilterValues();
        List<PickerEntryObject> listToDisplay = new List<PickerEntryObject>();

        // both sort the entries and sort the team spawns
        nonSearchedFilteredEntries = this.FilterByTypeTag();
        listToDisplay = FilterBySearch(searchIF.text, nonSearchedFilteredEntries);

        // Any selection other than 0 orders official tiles first and then by name, using the
        // default string comparer; OrderBy keeps tiles with equal keys in their existing order.
        if(selected != 0)
        {
            // sort based on mod
            listToDisplay = ((listToDisplay
            .OrderBy(o => o.entryData.IsOfficial() ? 0 : 1) //Official (0), custom later
            .ThenBy(o => o.entryData.GetName()) //Then by name.
            ).ToList());
        }


        this.UpdateGrid(listToDisplay);
    }

    protected List<PickerEntryObject> FilterByTypeTag()
    {
        // we're displaying all tags, loop through each and add if tag matches this slot type
        List<PickerEntryObject> typeFiltered = new List<PickerEntryObject>();
        // In the all-slots view this keeps every tile, since IsRightSlotType then returns true.
        foreach (WeaponEntryObject e in this.GetListToCheck())
        {
            if (IsRightSlotType(e))
                typeFiltered.Add(e);
        }

        return typeFiltered;
    }

    /// <summary>
    /// Called when the top-level filter dropdown is updated
    /// </summary>
    public override void OnHeaderFilterUpdate(int selected)
    {
        // Only the values 0 and 3 are handled here; any other value does nothing in this method.
        switch (selected)
        {
            // default
            case 0:
                SetMainFilterText("FILTER");
                this.ResetFilterValues();
                // Slot dropdown value 0 is the all-slots view. Any other value uses the caption
                // text as the slot key, so the caption must match an upper-cased tag.
                if(currentSlotDD.value == 0)
                {
                    this.UpdateGrid(FilterBySearch(searchIF.text, entryPanels));
                }
                else
                {
                    this.UpdateGrid(FilterBySearch(searchIF.text, entriesBySlotType[currentSlotDD.captionText.text]));
                }
                break;
            // Value 3 shows only enabled tiles, through OnEnabledFilterUpdate.
            case 3:
                ResetFilterValues();
                OnEnabledFilterUpdate();
                break;
            default:
                break;
        }
    }

    protected override List<PickerEntryObject> FilterByEnabled()
    {
        List<PickerEntryObject> enabledFilter = new List<PickerEntryObject>();
        foreach (WeaponEntryObject e in this.GetListToCheck())
        {
            // Only toggled tiles that belong to the selected slot pass.
            if (e.IsToggled && IsRightSlotType(e))
            {
                enabledFilter.Add(e);
            }
        }

        return enabledFilter;
    }

    protected override List<PickerEntryObject> FilterByMod(string selected)
    {
        List<PickerEntryObject> modFiltered = new List<PickerEntryObject>();

        foreach (PickerEntryObject e in this.GetListToCheck())
        {
            // The literal OFFICIAL selection matches every official tile; any other name matches
            // through HasModTitle.
            if(selected == "OFFICIAL" && e.entryData.IsOfficial())
            {
                modFiltered.Add(e);
                continue;
            }

            if(HasModTitle(e.entryData, selected))
            {
                modFiltered.Add(e);
                continue;
            }
        }
        return modFiltered;
    }

    protected override List<PickerEntryObject> FilterByAuthor(ModInformation selectedMod)
    {
        List<PickerEntryObject> list = currentSlotDD.value == 0 ? entryPanels : entriesBySlotType[currentSlotDD.captionText.text];
        List<PickerEntryObject> filteredList = new List<PickerEntryObject>();

        // An official mod matches every official tile regardless of author. Otherwise a tile
        // matches when its mod's authorID equals the selected mod's authorID.
        if(selectedMod.isOfficialContent)
        {
            foreach(var item in list)
            {
                if (item.entryData.IsOfficial())
                {
                    filteredList.Add(item);
                }
            }
        }
        else
        {
            foreach (var item in list)
            {
                if (item.entryData.GetMod().authorID == selectedMod.authorID)
                {
                    filteredList.Add(item);
                }
            }
        }
        return filteredList;
    }

    protected override List<PickerEntryObject> FilterByRarity(int selected)
    {
        List<PickerEntryObject> filteredByRarity = new List<PickerEntryObject>();
        foreach (WeaponEntryObject e in currentSlotDD.value == 0 ? entryPanels : entriesBySlotType[currentSlotDD.captionText.text])
        {
            // selected is compared with the integer value of RarityTier, so the dropdown index
            // order must match the enum order. Disabled tiles never pass.
            if (e.IsToggled && IsRightSlotType(e) && (int)e.CastedEntry.modifiedTier == selected)
            {
                filteredByRarity.Add(e);
            }
        }
        return filteredByRarity;
    }

    /// <summary>
    /// Shows exactly the tiles in viableEntries, hides the rest, then re-sorts. A null list, or one
    /// as long as entryPanels, is treated as no filter and restores every tile in the current slot
    /// view. In the all-slots view tiles sit under their tag slot with that slot's header shown;
    /// with one slot selected they go flat into contentRect.
    /// </summary>
    protected override void UpdateGrid(List<PickerEntryObject> viableEntries)
    {
        //If nothing happens to the list, then return all entries to the named hierarchy.
        if (viableEntries == null || viableEntries.Count == entryPanels.Count)
        {
            // reset parent of all entries
            foreach (WeaponEntryObject entryObj in entryPanels)
            {
                if (IsRightSlotType(entryObj))
                {
                    if(currentSlotDD.value == 0)
                    {
                        slots[entryObj.slotIndex].parent.gameObject.SetActive(true);
                        entryObj.transform.SetParent(slots[entryObj.slotIndex]);
                    }
                    else
                    {
                        entryObj.transform.SetParent(contentRect);
                    }
                    entryObj.gameObject.SetActive(true);
                }
            }

            noEntriesFoundPanel.SetActive(false);
            ForceLayoutUpdate();
            SortAllByName();
            return;
        }

        // reverse the order of the list so that we add them to the bottom in forward order
        viableEntries?.Reverse();

        // disable irrelevant entries
        foreach (PickerEntryObject panel in entryPanels)
        {
            if (!viableEntries.Contains(panel))
            {
                panel.gameObject.SetActive(false);
            }
        }

        // if we're currently displaying all entries, need to disable category headers
        foreach(RectTransform slot in slots)
        {
            if (slot.parent.gameObject.activeSelf)
            {
                slot.parent.gameObject.SetActive(false);
            }
        }

        // enable filtered views
        for (int i = viableEntries.Count - 1; i >= 0; i--)
        {
            var entryObj = viableEntries[i] as WeaponEntryObject;
            if(!IsRightSlotType(entryObj))
            {
                viableEntries.Remove(entryObj);
                continue;
            }

            if (currentSlotDD.value == 0)
            {
                slots[entryObj.slotIndex].parent.gameObject.SetActive(true);
                entryObj.transform.SetParent(slots[entryObj.slotIndex]);
            }
            else
            {
                entryObj.transform.SetParent(contentRect);
            }
            entryObj.gameObject.SetActive(true);
        }

        // The empty-result panel is shown when no tile survives the slot check.
        if (viableEntries.Count == 0)
        {
            noEntriesFoundPanel.SetActive(true);
        }
        else
        {
            noEntriesFoundPanel.SetActive(false);
        }

        ForceLayoutUpdate();
        SortAllByName();
    }
    #endregion FILTERING
    protected override List<PickerEntryObject> GetListToCheck()
    {
        // Slot dropdown value 0 means every tile; otherwise the caption selects one slot's list.
        if(currentSlotDD.value == 0)
        {
            return entryPanels;
        }
        else
        {
            return entriesBySlotType[currentSlotDD.captionText.text];
        }
    }

    protected override bool IsRightSlotType(PickerEntryObject entryObj)
    {
        var entry = entryObj.entryData as WeaponManager.WeaponEntry;

        // if ANY, then we always return true!
        if (this.currentSlotDD.value == 0)
            return true;

        // return true if we have an entry tag that matches the DD
        foreach (var tag in entry.tags)
        {
            if (tag.ToUpper() == currentSlotDD.captionText.text.ToUpper())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Modifies the selected team's loadout to reflect the weapon change
    /// </summary>
    public void AddWeapon(WeaponManager.WeaponEntry entry)
    {
        // The team loadout changes first. Then every tile for this weapon, matched by reference,
        // is switched on and redrawn, because a weapon with several tags has several tiles.
        TeamConfigPanel.instance.AddWeaponToTeam(TeamConfigPanel.pickingTeam, entry, entry.modifiedTier);

        foreach (WeaponEntryObject entryPanel in entryPanels)
        {
            if (entry == entryPanel.CastedEntry)
            {
                entryPanel.IsToggled = true;
                entryPanel.UpdateVisualRarity();
                entryPanel.UpdateTeamActiveFlag();
            }
        }
    }

    /// <summary>
    /// Modifies the selected team's loadout to reflect the weapon change
    /// </summary>
    public void RemoveWeapon(WeaponManager.WeaponEntry entry)
    {
        // Same order as AddWeapon, but the matching tiles are switched off.
        TeamConfigPanel.instance.RemoveWeaponFromTeam(TeamConfigPanel.pickingTeam, entry);

        foreach (WeaponEntryObject entryPanel in entryPanels)
        {
            if (entry == entryPanel.CastedEntry)
            {
                entryPanel.IsToggled = false;
                entryPanel.UpdateVisualRarity();
                entryPanel.UpdateTeamActiveFlag();
            }
        }
    }

    public void SelectAll(int slotIndex, bool isOn)
    {
        // slotIndex + 1 skips dropdown option 0, the all-slots view, so slotIndex 2 reads option
        // 3's text as the slot key. Only tiles active in the hierarchy, meaning those passing the
        // current filter, are changed, and each change is committed through Select.
        List<PickerEntryObject> entries = entriesBySlotType[currentSlotDD.options[slotIndex + 1].text];
        // select all active entries
        foreach (WeaponEntryObject item in entries)
        {
            if (item.gameObject.activeInHierarchy)
            {
                item.IsToggled = isOn;
                item.Select();
            }
        }
    }

    public void EditRarityAll(int slotIndex, RarityTier newRarity)
    {
        List<PickerEntryObject> entries = entriesBySlotType[currentSlotDD.options[slotIndex + 1].text];
        // selects all active entries
        foreach (WeaponEntryObject item in entries)
        {
            // Only visible tiles that are already toggled get the new tier; ChangeRarityTier
            // commits it to the team.
            if (item.gameObject.activeInHierarchy && item.IsToggled)
            {
                item.IsToggled = true;
                item.ChangeRarityTier(newRarity);
            }
        }
    }
    public override void CopyToOtherTeam()
    {
        // The other team is 1 when editing team 0, and 0 otherwise.
        int otherTeamIndex = (TeamConfigPanel.pickingTeam == 0) ? 1 : 0;
        foreach (WeaponEntryObject item in entryPanels)
        {
            if (item.IsToggled)
            {
                TeamConfigPanel.instance.AddWeaponToTeam(otherTeamIndex, item.CastedEntry, item.CastedEntry.modifiedTier);
            }
            else
            {
                TeamConfigPanel.instance.RemoveWeaponFromTeam(otherTeamIndex, item.CastedEntry);
            }
            item.UpdateTeamActiveFlag();
        }

        copySuccessText.SetActive(true);
        // HideCopyText is called by name after 2 seconds, so renaming that method means changing
        // this string too.
        Invoke("HideCopyText", 2f);
    }
}

public class PlayerHasAllWeapons : MonoBehaviour
{
    void Awake()
    {
        // Sets the flag when this object awakes, so GameManager.instance must already exist by
        // then.
        GameManager.instance.gameModeParameters.playerHasAllWeapons = true;
    }
}
