/*
 * Builds, spawns and filters a grid of picker entry panels under contentRect. Awake and OnEnable
 * (when the mod content version has changed) rebuild the list: built-in entries are instantiated
 * at once, and custom entries go into a spawn queue that spawns 50 immediately and then up to 10
 * per frame in Update, which also starts one queued panel's image and data load per frame. When
 * the spawn queue empties, FinishedAddingEntries builds the mod filter options, unlocks the
 * filters, sorts and refreshes the layout. A mod or author filter caches its result in
 * nonSearchedFilteredEntries, fuzzy search narrows that list (or every panel when the header
 * dropdown is at 0), and UpdateGrid shows the result by toggling panels active. Entry objects
 * reach the picker through the static instance set in OnEnable.
 */
using MapEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Methods = BlockSet.Modding.Methods;

/// <summary>
/// Script for Asset Pickers such as Unit or Vehicle Selection Panels.
/// </summary>
public abstract class UIPickerBase : MonoBehaviour
{
    /// <summary>
    /// Set to the picker on each OnEnable, so it is the last picker enabled; QueueLoadData and the
    /// entry objects use it to reach the picker and its load queue.
    /// </summary>
    public static UIPickerBase instance;

    [Header("Panel/Prefab Refs")]
    [SerializeField] protected GameObject pickerEntryPrefab;
    [SerializeField] protected RectTransform contentRect;
    [SerializeField] protected GameObject noEntriesFoundPanel;
    [SerializeField] protected GameObject loadingCircle;
    [HideInInspector] public PickerEntryOptions pickerEntryOptions;

    /// <summary>
    /// Filled in Awake from every GridLayoutGroup below this object, inactive ones included.
    /// </summary>
    protected List<GridLayoutGroup> grids = new List<GridLayoutGroup>();

    [Header("Filters")]
    [SerializeField] protected TMP_InputField searchIF;
    [SerializeField] protected Button clearSearchBtn;
    [SerializeField] protected TMP_Dropdown_Nestable headerFilterDD;
    [SerializeField] protected TextMeshProUGUI mainFilterText;
    [SerializeField] protected NestedButtonDropdown modDD;
    /// <summary>
    /// The selected mod title or "OFFICIAL" while a mod or author filter is on, and empty once
    /// ResetFilterValues runs.
    /// </summary>
    protected string modFilterValue = "";
    /// <summary>
    /// Matched by index to the header dropdown's toggles: dropdownsToNest[0] goes with toggle 1,
    /// dropdownsToNest[1] with toggle 2, and so on.
    /// </summary>
    protected List<NestedButtonDropdown> dropdownsToNest = new List<NestedButtonDropdown>();

    /// <summary>
    /// Every panel spawned in the current build; sorting and filtering act on this list, and
    /// ClearAllEntries empties it.
    /// </summary>
    protected List<PickerEntryObject> entryPanels = new List<PickerEntryObject>();

    /// <summary>
    /// The result of the last mod or author filter before search; SearchBarUpdated searches within
    /// it whenever the header dropdown is not at 0.
    /// </summary>
    protected List<PickerEntryObject> nonSearchedFilteredEntries = new List<PickerEntryObject>();

    /// <summary>
    /// Panels waiting to load their image and data; Update takes one per frame, and ClearAllEntries
    /// replaces the queue on each rebuild.
    /// </summary>
    protected Queue<PickerEntryObject> dataLoadQueue;

    /// <summary>
    /// Custom entry data not yet turned into panels; consumed from the front.
    /// </summary>
    private List<IPickerEntryData> entrySpawnQueue = new List<IPickerEntryData>();

    /// <summary>
    /// When true, the data lists are sorted before the panels are created; otherwise SortAllByName
    /// reorders the panels once all have spawned.
    /// </summary>
    public bool canSortBeforeAdding;
    protected List<IPickerEntryData> allEntries = new List<IPickerEntryData>();

    protected abstract List<IPickerEntryData> GetBuiltInEntries();
    protected abstract List<IPickerEntryData> GetCustomEntries();

    /// <summary>
    /// The ModManager content version at the last build; OnEnable rebuilds when it no longer
    /// matches.
    /// </summary>
    protected uint contentVersion = 0;

    #region Setups
    protected virtual void Awake()
    {
        pickerEntryOptions = GetComponentInChildren<PickerEntryOptions>(true);

        grids.AddRange(transform.GetComponentsInChildren<GridLayoutGroup>(true));
        headerFilterDD.picker = this;
        // The version is recorded before SetupEntries so that the OnEnable which follows Awake
        // sees a match and does not build the list a second time.
        contentVersion = ModManager.instance.contentVersion;
        SetMainFilterText("FILTER");

        SetupEntries();
        SetupNestedDropDowns();
    }

    protected void SetupEntries()
    {
        // Clearing first also replaces the load queue and empties the spawn queue, so entries
        // queued from a previous build are dropped rather than loaded or spawned again.
        ClearAllEntries();
        entrySpawnQueue.Clear();
        // Filters stay locked and the loading circle shows until FinishedAddingEntries runs at the
        // end of spawning.
        SetFiltersInteractable(false);
        // Built-in entries are instantiated synchronously here, so their panels come before every
        // custom panel in the content.
        SetBuiltInEntries();
        SetCustomEntries();
    }

    protected void SetFiltersInteractable(bool enabled)
    {
        headerFilterDD.interactable = enabled;
        searchIF.interactable = enabled;
        clearSearchBtn.interactable = enabled;

        loadingCircle.SetActive(!enabled);
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so each enable cycle registers them just
    /// once.
    /// </summary>
    protected virtual void OnEnable()
    {
        instance = this;
        MainMenu.instance.backButton.SetActive(false);
        headerFilterDD.onValueChanged.AddListener(OnHeaderFilterUpdate);
        searchIF.onEndEdit.AddListener(SearchBarUpdated);

        noEntriesFoundPanel.SetActive(false);
        // Mod content changed while the picker was disabled, so the whole list is built again.
        if (contentVersion != ModManager.instance.contentVersion)
        {
            contentVersion = ModManager.instance.contentVersion;
            SetupEntries();
        }
    }

    protected virtual void SetupNestedDropDowns()
    {
        dropdownsToNest.Add(modDD);
    }
    #endregion

    #region Setting Entries
    protected virtual void ResetFilterValues()
    {
        modFilterValue = "";
    }

    protected virtual void ClearAllEntries()
    {
        dataLoadQueue = new Queue<PickerEntryObject>();
        // The panels a filter holds are about to be destroyed, so the filter is dropped with them.
        headerFilterDD.SetValueWithoutNotify(0);
        SetMainFilterText("FILTER");
        ResetFilterValues();

        // The children are copied to a list first, and Destroy only removes objects at the end of
        // the frame, so the old panels stay under contentRect until then.
        int childCount = contentRect.childCount;
        List<Transform> childs = new List<Transform>();
        for (int i = 0; i < childCount; i++)
        {
            childs.Add(contentRect.GetChild(i));
        }

        foreach (Transform child in childs)
        {
            Destroy(child.gameObject);
        }
        entryPanels.Clear();
    }

    protected void SetBuiltInEntries()
    {
        List<IPickerEntryData> builtInEntries = GetBuiltInEntries();
        AddBuiltInEntries(builtInEntries);
    }

    protected void AddBuiltInEntries(List<IPickerEntryData> builtInEntries)
    {
        // A null list means there are no built-in entries; nothing is added and finishing is left
        // to the custom entries step.
        if (builtInEntries == null)
            return;

        if (canSortBeforeAdding)
            SortList(builtInEntries);

        foreach (var item in builtInEntries)
        {
            AddEntry(item);
        }
    }

    protected void SortList(List<IPickerEntryData> listToSort)
    {
        // Official entries sort before mod entries (0 before 1), then by name in ordinal order
        // ignoring case; for example official "Tank" comes before mod "Apc", and mod "apc" before
        // mod "Jeep".
        listToSort.Sort((a, b) =>
        {
            int isOfficialDifference = (a.IsOfficial() ? 0 : 1).CompareTo((b.IsOfficial() ? 0 : 1));
            if (isOfficialDifference != 0)
                return isOfficialDifference;

            return string.Compare(a.GetName(), b.GetName(), StringComparison.OrdinalIgnoreCase);
        });
    }

    protected void SetCustomEntries()
    {
        List<IPickerEntryData> customEntries = GetCustomEntries();
        AddCustomEntries(customEntries);
    }

    protected void AddCustomEntries(List<IPickerEntryData> customEntries)
    {
        // With no custom list nothing would ever empty the spawn queue, so the build is finished
        // here directly.
        if (customEntries == null)
        {
            FinishedAddingEntries();
            return;
        }

        if (canSortBeforeAdding)
            SortList(customEntries);

        entrySpawnQueue.AddRange(customEntries.ToList());

        // For example 120 custom entries spawn 50 now, and the other 70 spawn at 10 per frame over
        // the next 7 frames; an empty list spawns 0 and finishes at once.
        int amountToSpawn = Mathf.Min(entrySpawnQueue.Count, 50);
        SpawnEntries(amountToSpawn);
    }

    private void SpawnEntries(int amountToSpawn)
    {
        // Callers clamp the count with Mathf.Min against the queue size, so First never runs on an
        // empty queue.
        for (int i = 0; i < amountToSpawn; i++)
        {
            AddEntry(entrySpawnQueue.First());
            entrySpawnQueue.RemoveAt(0);
        }

        // Runs on the call that takes the last queued entry, so FinishedAddingEntries happens once
        // per build.
        if (entrySpawnQueue.Count == 0)
            FinishedAddingEntries();
    }

    public static void QueueLoadData(PickerEntryObject entry)
    {
        // Relies on instance being set and its queue created, which Awake does through
        // ClearAllEntries.
        instance.dataLoadQueue.Enqueue(entry);
    }

    /// <summary>
    /// At most 10 panel spawns and one image and data load happen per frame, which spreads the cost
    /// of a large list over many frames.
    /// </summary>
    protected virtual void Update()
    {
        if (entrySpawnQueue.Count > 0)
        {
            int amountToSpawn = Mathf.Min(entrySpawnQueue.Count, 10);
            SpawnEntries(amountToSpawn);
        }

        if (dataLoadQueue.Count > 0)
        {
            dataLoadQueue.Dequeue().LoadImageAndData();
        }
    }

    protected virtual void AddEntry(IPickerEntryData entryData)
    {
        // The panel is created without a parent, and its anchored x is moved by 100000 before it
        // is parented.
        PickerEntryObject entryClone = Instantiate(pickerEntryPrefab).GetComponent<PickerEntryObject>();
        entryClone.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(entryClone.transform.GetComponent<RectTransform>().anchoredPosition.x + 100000, entryClone.transform.GetComponent<RectTransform>().anchoredPosition.y);

        // The data is set before the deactivate and reactivate pair, so the panel's OnDisable and
        // OnEnable run once with entryData already assigned.
        entryClone.entryData = entryData;
        entryPanels.Add(entryClone);

        entryClone.gameObject.SetActive(false);
        entryClone.gameObject.SetActive(true);

        // Passing false keeps the panel's local values instead of holding its world position;
        // scale is then reset to one.
        entryClone.transform.SetParent(contentRect, false);
        entryClone.transform.localScale = Vector3.one;
    }

    protected virtual void FinishedAddingEntries()
    {
        // Filter options are read from entryPanels, so they are built only after the last panel
        // has spawned.
        SetupPickerFilters();
        SetFiltersInteractable(true);
        
        if (!canSortBeforeAdding)
            SortAllByName();

        ForceLayoutUpdate();
    }

    public virtual void SortInHierarchyByName(PickerEntryObject itemToSort)
    {
        // Re-sorts the whole list with the same order as SortList, then moves only itemToSort to
        // its list index; the other panels keep their current sibling positions.
        entryPanels.Sort((a, b) =>
        {
            int isOfficialDifference = (a.entryData.IsOfficial() ? 0 : 1).CompareTo((b.entryData.IsOfficial() ? 0 : 1));
            if (isOfficialDifference != 0)
                return isOfficialDifference;

            return string.Compare(a.entryData.GetName(), b.entryData.GetName(), StringComparison.OrdinalIgnoreCase);
        });

        var indexInList = entryPanels.IndexOf(itemToSort);
        if (itemToSort.transform.GetSiblingIndex() != indexInList)
            itemToSort.transform.SetSiblingIndex(indexInList);
    }

    public virtual void SortAllByName()
    {
        entryPanels.Sort((a, b) =>
        {
            int isOfficialDifference = (a.entryData.IsOfficial() ? 0 : 1).CompareTo((b.entryData.IsOfficial() ? 0 : 1));
            if (isOfficialDifference != 0)
                return isOfficialDifference;

            return string.Compare(a.entryData.GetName(), b.entryData.GetName(), StringComparison.OrdinalIgnoreCase);
        });

        // Moving each panel to the end in sorted order leaves the sibling order equal to the list
        // order.
        foreach (var item in entryPanels)
        {
            item.transform.SetAsLastSibling();
        }
    }

    protected virtual void SetupPickerFilters()
    {
        modDD.ClearOptions();
        // "OFFICIAL" is always the first option; mod titles follow in the order their first panel
        // appears in entryPanels.
        List<string> modAvailable = new List<string>{ "OFFICIAL" };

        foreach (var entry in entryPanels)
        {
            IPickerEntryData entryData = entry.entryData;

            if (!entryData.IsOfficial() && !modAvailable.Contains(entryData.GetModTitle()))
            {
                // All mods with blank titles share one "UNKNOWN MOD" option, which filters to every
                // entry with a blank mod title.
                if (string.IsNullOrWhiteSpace(entryData.GetModTitle()) && !modAvailable.Contains("UNKNOWN MOD"))
                {
                    modAvailable.Add("UNKNOWN MOD");
                }
                else if (!string.IsNullOrWhiteSpace(entryData.GetModTitle()))
                {
                    modAvailable.Add(entryData.GetModTitle());
                }
            }
        }

        modDD.AddOptions(modAvailable, OnModFilterUpdate);
    }

    /// <summary>
    /// Nests the Button Dropdown Objects. Whatever you need to have a nested DD, create a new script inheriting NestedButtonDropdown and make sure it is added to the scene.
    /// </summary>
    public virtual void AddNestedFilterDropdowns()
    {
        // With nothing to nest, the header dropdown keeps its plain toggles.
        if (dropdownsToNest.Count == 0)
            return;

        List<Toggle> dropDownSelections = new List<Toggle>();
        foreach (var item in headerFilterDD.GetComponentsInChildren<Toggle>())
        {
            dropDownSelections.Add(item);
        }

        // Toggle 0 is left as it is; toggle i is rebuilt for dropdownsToNest[i - 1], so the
        // dropdown needs at least one more active toggle than there are nested dropdowns.
        for (int i = 1; i <= dropdownsToNest.Count; i++)
        {
            GameObject toggleRebuilt = dropDownSelections[i].gameObject;

            ColorBlock oldToggleColors = dropDownSelections[i].colors;
            Graphic oldTargetGraph = dropDownSelections[i].targetGraphic;

            // The old Toggle is removed at once, not at frame end, so the ToggleNested can be
            // added to the same object in this call; its colors and target graphic are kept from
            // the old toggle.
            DestroyImmediate(dropDownSelections[i]);
            var newToggle = toggleRebuilt.AddComponent<ToggleNested>();
            newToggle.nestedDD = dropdownsToNest[i - 1];
            newToggle.colors = oldToggleColors;
            newToggle.targetGraphic = oldTargetGraph;
            dropdownsToNest[i - 1].parentToggle = newToggle;
        }
    }

    public virtual void OnHeaderFilterUpdate(int selected)
    {
        // Only option 0 is handled here; it drops any mod or author filter and applies the current
        // search to every panel.
        if (selected == 0)
        {
            SetMainFilterText("FILTER");
            ResetFilterValues();
            UpdateGrid(FilterBySearch(searchIF.text, entryPanels));
        }
    }

    protected virtual void SetMainFilterText(string newLabel)
    {
        mainFilterText.text = newLabel;
    }

    public void OnModFilterUpdate(ModInformation selectedMod)
    {
        // Official content is filtered under the "OFFICIAL" key, whatever its title.
        if (selectedMod.isOfficialContent)
        {
            OnModFilterUpdate("OFFICIAL");            
        }
        else
        {
            OnModFilterUpdate(selectedMod.title);
        }
    }

    public virtual void OnModFilterUpdate(string selected)
    {
        ForceHideFilterDropdown();
        // The value is set without notify so OnHeaderFilterUpdate does not fire; any nonzero value
        // makes later searches use nonSearchedFilteredEntries.
        headerFilterDD.SetValueWithoutNotify(1);
        SetMainFilterText("MOD: " + selected);
        ResetFilterValues();
        modFilterValue = selected;

        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();
        // The mod-filtered list is cached before search, so a later search narrows the mod filter
        // instead of every panel.
        nonSearchedFilteredEntries = FilterByMod(selected);
        viableEntries = FilterBySearch(searchIF.text, nonSearchedFilteredEntries);
        UpdateGrid(viableEntries);
    }

    protected virtual List<PickerEntryObject> FilterByMod(string selected)
    {
        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();

        // "OFFICIAL" matches on the official flag, not on a mod title.
        if (selected == "OFFICIAL")
        {
            foreach (var entry in entryPanels)
            {
                if (entry.entryData.IsOfficial())
                {
                    viableEntries.Add(entry);
                }
            }
        }
        else 
        {
            foreach (var entry in entryPanels)
            {
                if (HasModTitle(entry.entryData, selected))
                {
                    viableEntries.Add(entry);
                }
            }
        }

        return viableEntries;
    }

    /// <summary>
    /// Whether the entry's mod has the selected title; "UNKNOWN MOD" stands for every blank title.
    /// </summary>
    protected static bool HasModTitle(IPickerEntryData entryData, string selected)
    {
        // For example, with selected "UNKNOWN MOD" an entry whose mod title is blank or whitespace
        // matches, and so does one whose title is "UNKNOWN MOD".
        return entryData.GetModTitle() == selected || (selected == "UNKNOWN MOD" && string.IsNullOrWhiteSpace(entryData.GetModTitle()));
    }

    public void OnFilterByAuthor(ModInformation selectedMod)
    {
        ForceHideFilterDropdown();
        headerFilterDD.SetValueWithoutNotify(1);
        SetMainFilterText("AUTHOR OF MOD: " + selectedMod.title);
        
        // The label always shows the mod title, while the stored filter value uses "OFFICIAL" for
        // official content.
        if (selectedMod.isOfficialContent)
        {
            modFilterValue = "OFFICIAL";
        }
        else
        {
            modFilterValue = selectedMod.title;
        }

        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();
        nonSearchedFilteredEntries = FilterByAuthor(selectedMod);
        viableEntries = FilterBySearch(searchIF.text, nonSearchedFilteredEntries);
        UpdateGrid(viableEntries);
    }

    protected virtual List<PickerEntryObject> FilterByAuthor(ModInformation selectedMod)
    {
        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();

        // Official content matches every official entry, whatever its author; otherwise entries
        // match when their mod's authorID equals the selected mod's.
        if (selectedMod.isOfficialContent)
        {
            foreach (var entry in entryPanels)
            {
                if (entry.entryData.IsOfficial())
                {
                    viableEntries.Add(entry);
                }
            }
        }
        else
        {
            foreach (var entry in entryPanels)
            {
                Debug.Log("check for mod author: " + selectedMod.authorID + ", this obj mod author: " + entry.entryData.GetMod().authorID);
                if (entry.entryData.GetMod().authorID == selectedMod.authorID)
                {
                    Debug.Log("is same Author " + entry.entryData.GetMod().authorID);

                    viableEntries.Add(entry);
                }
            }
        }

        return viableEntries;

    }

    public virtual void SearchBarUpdated(string search)
    {
        List<PickerEntryObject> viableEntries = new List<PickerEntryObject>();

        // Header value 0 means no mod or author filter, so search runs over every panel.
        if (headerFilterDD.value == 0)
        {
            viableEntries = FilterBySearch(search, entryPanels);
        }
        else
        {
            viableEntries = FilterBySearch(search, nonSearchedFilteredEntries);
        }

        UpdateGrid(viableEntries);
    }

    protected virtual List<PickerEntryObject> FilterBySearch(string search, List<PickerEntryObject> previouslyFiltered)
    {
        // A blank search returns the same list it was given, not a copy.
        if (string.IsNullOrWhiteSpace(search))
        {
            return previouslyFiltered;
        }

        List<PickerEntryObject> filteredEntries = new List<PickerEntryObject>();
        List<int> scores = new List<int>();
        int maxscore = 0;

        foreach (var entry in previouslyFiltered)
        {
            string target = entry.entryData.GetName();
            var score = 0;
            // Entries with a blank name keep a score of 0 and so are always dropped.
            if (!string.IsNullOrWhiteSpace(target))
            {
                score = FuzzySearch.GetScore(search, target);
            }
            scores.Add(score);
            maxscore = Mathf.Max(maxscore, score);
        }

        // An entry is kept only if its score is greater than a third of the best score, and never
        // below 1; for example a best score of 30 gives a threshold of 10, so 10 is dropped and 11
        // kept, and a best of 2 gives 1, so only scores of 2 or more stay.
        int dismissThreshold = Mathf.Max(1, maxscore / 3);

        for (int i = 0; i < previouslyFiltered.Count; i++)
        {
            if (scores[i] > dismissThreshold)
            {
                filteredEntries.Add(previouslyFiltered[i]);
            }
        }

        return filteredEntries;
    }

    protected virtual void UpdateGrid(List<PickerEntryObject> viableEntries)
    {
        // Null, or a list as long as entryPanels, shows every panel without checking which panels
        // the list holds.
        if (viableEntries == null || viableEntries.Count == entryPanels.Count)
        {
            foreach (var entry in entryPanels)
            {
                entry.gameObject.SetActive(true);
            }
            noEntriesFoundPanel.SetActive(false);
        }
        else
        {
            foreach (var item in entryPanels)
            {
                item.gameObject.SetActive(false);
            }
            // Every panel is hidden first and the viable ones shown again, so no panel from an
            // earlier filter stays visible.
            foreach (var item in viableEntries)
            {
                item.gameObject.SetActive(true);
            }

            if (viableEntries.Count == 0)
            {
                noEntriesFoundPanel.SetActive(true);
            }
            else
            {
                noEntriesFoundPanel.SetActive(false);
            }
        }

        ForceLayoutUpdate();
    }

    public virtual void ClearFilters()
    {
        headerFilterDD.value = 0;
        // The search text is cleared and UpdateGrid(null) then shows every panel.
        searchIF.text = "";
        SetMainFilterText("FILTER");
        UpdateGrid(null);
    }
    #endregion

    /// <summary>
    /// Does nothing here; subclasses override it.
    /// </summary>
    public virtual void AddSelectedEntry()
    {
    }

    public virtual void RemoveSelectedEntry()
    {
    }

    #region Size
    public void SwitchCellSize()
    {
        // The size flag is static on PickerEntryGroup, so switching it affects every picker's
        // groups.
        PickerEntryGroup.isLarge = !PickerEntryGroup.isLarge;
        ForceLayoutUpdate();
    }
    #endregion

    public void ForceHideFilterDropdown()
    {
        headerFilterDD.Hide();
    }

    /// <summary>
    /// Group layouts are recalculated first, then contentRect is marked for rebuild so the grid
    /// picks up the new sizes.
    /// </summary>
    protected virtual void ForceLayoutUpdate()
    {
        PickerEntryGroup.RecalculateGroupLayouts(gameObject);

        LayoutRebuilder.MarkLayoutForRebuild(contentRect);
    }

    protected virtual void OnDisable()
    {
        headerFilterDD.onValueChanged.RemoveListener(OnHeaderFilterUpdate);
        searchIF.onEndEdit.RemoveListener(SearchBarUpdated);
    }
}
