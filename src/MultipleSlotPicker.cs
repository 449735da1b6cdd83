/*
 * Abstract picker for entries grouped into per-tag slots, where each slot is a prefab section with
 * its own grid and an option in currentSlotDD, plus team tinting, mod, rarity and enabled filters
 * and a painting tool. Subclasses supply the team check, the default view and the filtered lists,
 * and this code decides which of them runs. A refresh goes through SetTeamSpecifics or
 * FinishedAddingEntries. Both call CheckTeamLoadout and then OnSlotTypeChanged, which reapplies
 * any stored filter through CheckThroughFilters and otherwise falls back to DisplayDefaultView. A
 * Tab or left-click team switch sets quickTeamSwitched so that the next slot change keeps the
 * scroll position.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class MultipleSlotPicker : UIPickerBase
{
	[Header("Multiple Slots UI Refs")]
	[SerializeField]
	protected RawImage teamColorTint;

	[SerializeField]
	protected GameObject copyTeamButton;

	[SerializeField]
	protected GameObject copySuccessText;

	[SerializeField]
	protected EntryPaintingTool painting;

	[SerializeField]
	protected NestedButtonDropdown rarityDD;

	[Header("Multiple Slots")]
	[SerializeField]
	protected List<RectTransform> slots = new List<RectTransform>();

	[SerializeField]
	protected TMP_Dropdown currentSlotDD;

	[SerializeField]
	protected ScrollRect scrollRect;

	[SerializeField]
	protected Transform slotsParent;

	[SerializeField]
	protected GameObject slotPrefab;

	/// <summary>
	/// -1 means no rarity filter. Any other value is the index picked in rarityDD, and
	/// CheckThroughFilters reapplies it on every slot change.
	/// </summary>
	protected int rarityFilterValue = -1;

	/// <summary>
	/// Set by SwitchTeam and cleared by the next OnSlotTypeChanged, which skips its scroll reset
	/// that one time.
	/// </summary>
	private bool quickTeamSwitched;

	/// <summary>
	/// Positions of the MOD, RARITY and ENABLED options in headerFilterDD, found by their text in
	/// Awake. If an option is absent, its index stays 0.
	/// </summary>
	protected int modDDIndex;

	protected int rarityDDIndex;

	protected int enabledDDIndex;

	/// <summary>
	/// Maps each slot tag to the entry objects placed in it. CreateTagSlot adds the key, and
	/// Dictionary.Add throws if the same tag is created twice.
	/// </summary>
	protected Dictionary<string, List<PickerEntryObject>> entriesBySlotType = new Dictionary<string, List<PickerEntryObject>>();

	protected abstract void CheckTeamLoadout();

	protected abstract void DisplayDefaultView(int selected);

	protected abstract List<PickerEntryObject> FilterByEnabled();

	protected abstract List<PickerEntryObject> FilterByRarity(int selected);

	protected abstract List<PickerEntryObject> GetListToCheck();

	protected abstract bool IsRightSlotType(PickerEntryObject entryObj);

	public abstract void CopyToOtherTeam();

	protected override void Awake()
	{
		// Indices are found by option text, so they remain correct however the options are
		// ordered.
		foreach (TMP_Dropdown.OptionData option in headerFilterDD.options)
		{
			if (option.text == "MOD")
			{
				modDDIndex = headerFilterDD.options.IndexOf(option);
			}
			else if (option.text == "RARITY")
			{
				rarityDDIndex = headerFilterDD.options.IndexOf(option);
			}
			else if (option.text == "ENABLED")
			{
				enabledDDIndex = headerFilterDD.options.IndexOf(option);
			}
		}
		base.Awake();
	}

	protected override void OnEnable()
	{
		// Captured before base.OnEnable runs. SetTeamSpecifics runs only if this earlier value
		// equals ModManager's current version, while FinishedAddingEntries runs the same team
		// check and slot view on its own.
		uint contentVersion = base.contentVersion;
		base.OnEnable();
		HideCopyText();
		painting.ResetToggle();
		if (contentVersion == ModManager.instance.contentVersion)
		{
			SetTeamSpecifics();
		}
	}

	protected void SetTeamSpecifics()
	{
		// Only the RGB of the team's dark interface color is used; the tint keeps its current
		// alpha.
		Color dark = ColorScheme.interfaceColors[TeamConfigPanel.pickingTeam].dark;
		teamColorTint.color = new Color(dark.r, dark.g, dark.b, teamColorTint.color.a);
		CheckTeamLoadout();
		OnSlotTypeChanged(currentSlotDD.value);
	}

	protected override void ClearAllEntries()
	{
		// Replacing the queue drops any entries still waiting to load.
		dataLoadQueue = new Queue<PickerEntryObject>();
		foreach (KeyValuePair<string, List<PickerEntryObject>> tagSlot in entriesBySlotType)
		{
			foreach (PickerEntryObject entry in tagSlot.Value)
			{
				// Entries that were already destroyed compare equal to null under Unity's object
				// equality and are skipped.
				if (entry != null)
				{
					UnityEngine.Object.Destroy(entry.gameObject);
				}
			}
			// Lists are emptied, but their tag keys stay, as do the slot objects and dropdown
			// options made by CreateTagSlot.
			tagSlot.Value.Clear();
		}
		entryPanels.Clear();
	}

	protected override void ResetFilterValues()
	{
		base.ResetFilterValues();
		rarityFilterValue = -1;
	}

	protected override void SetupNestedDropDowns()
	{
		base.SetupNestedDropDowns();
		dropdownsToNest.Add(rarityDD);
	}

	protected override void FinishedAddingEntries()
	{
		base.FinishedAddingEntries();
		CheckTeamLoadout();
		OnSlotTypeChanged(currentSlotDD.value);
	}

	/// <summary>
	/// SetParent keeps the world transform, so the scale is reset to one afterwards. Only the first
	/// child named Content is registered, so grids and slots grow in step, one per tag, when each
	/// prefab has a single Content child.
	/// </summary>
	protected void CreateTagSlot(string tag)
	{
		entriesBySlotType.Add(tag, new List<PickerEntryObject>());
		GameObject slotObject = UnityEngine.Object.Instantiate(slotPrefab);
		slotObject.transform.SetParent(slotsParent);
		slotObject.transform.SetAsLastSibling();
		slotObject.transform.localScale = Vector3.one;
		slotObject.GetComponentInChildren<TextMeshProUGUI>().text = tag;
		// Each tag appends one option after any options the dropdown already has, in the same
		// order as the slots are added as siblings.
		currentSlotDD.AddOptions(new List<string> { tag });
		foreach (Transform child in slotObject.transform)
		{
			if (child.gameObject.name == "Content")
			{
				grids.Add(child.GetComponent<GridLayoutGroup>());
				slots.Add(child as RectTransform);
				break;
			}
		}
	}

	protected override void SetupPickerFilters()
	{
		base.SetupPickerFilters();
		rarityDD.ClearOptions();
		// The chosen index is later cast straight to RarityTier, so this list's order has to match
		// the enum's numbering.
		List<string> rarityNames = new List<string>
		{
			RarityTier.Common.ToString(),
			RarityTier.Uncommon.ToString(),
			RarityTier.Rare.ToString()
		};
		rarityDD.AddOptions(rarityNames, OnRarityFilterUpdate);
	}

	public virtual void OnSlotTypeChanged(int selected)
	{
		if (!quickTeamSwitched)
		{
			// Jumps to the top unless a team switch just happened, in which case the flag is
			// consumed and the position is kept.
			scrollRect.verticalNormalizedPosition = 1f;
		}
		else
		{
			quickTeamSwitched = false;
		}
		// Option 0 hides the content area; every other option shows it.
		if (selected == 0)
		{
			contentRect.gameObject.SetActive(value: false);
		}
		else
		{
			contentRect.gameObject.SetActive(value: true);
		}
		if (!CheckThroughFilters())
		{
			DisplayDefaultView(selected);
		}
	}

	/// <summary>
	/// Reapplies at most one stored filter, checking mod, then rarity, then enabled, and returns
	/// whether one ran. For example, with modFilterValue set and rarityFilterValue 1, only the mod
	/// filter runs, and its ResetFilterValues sets rarityFilterValue back to -1.
	/// </summary>
	protected virtual bool CheckThroughFilters()
	{
		if (!string.IsNullOrEmpty(modFilterValue))
		{
			// SetValueWithoutNotify moves the header label without firing the dropdown's change
			// callback.
			headerFilterDD.SetValueWithoutNotify(modDDIndex);
			OnModFilterUpdate(modFilterValue);
			return true;
		}
		if (rarityFilterValue != -1)
		{
			headerFilterDD.SetValueWithoutNotify(rarityDDIndex);
			OnRarityFilterUpdate(rarityFilterValue);
			return true;
		}
		if (headerFilterDD.value == enabledDDIndex)
		{
			OnEnabledFilterUpdate();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stores no value of its own; the filter persists only while headerFilterDD sits on the
	/// ENABLED index.
	/// </summary>
	protected void OnEnabledFilterUpdate()
	{
		SetMainFilterText("ENABLED");
		ResetFilterValues();
		List<PickerEntryObject> entries = new List<PickerEntryObject>();
		// The unsearched list is kept so that later searches can refilter it, and the current
		// search text is applied straight away.
		nonSearchedFilteredEntries = FilterByEnabled();
		entries = FilterBySearch(searchIF.text, nonSearchedFilteredEntries);
		UpdateGrid(entries);
	}

	public void OnRarityFilterUpdate(int selected)
	{
		ForceHideFilterDropdown();
		headerFilterDD.SetValueWithoutNotify(rarityDDIndex);
		SetMainFilterText("RARITY: " + (RarityTier)selected);
		ResetFilterValues();
		// Assigned after ResetFilterValues, which would otherwise leave it at -1.
		rarityFilterValue = selected;
		List<PickerEntryObject> entries = new List<PickerEntryObject>();
		nonSearchedFilteredEntries = FilterByRarity(selected);
		entries = FilterBySearch(searchIF.text, nonSearchedFilteredEntries);
		UpdateGrid(entries);
	}

	public override void OnModFilterUpdate(string selected)
	{
		ForceHideFilterDropdown();
		headerFilterDD.SetValueWithoutNotify(modDDIndex);
		SetMainFilterText("MOD: " + selected);
		ResetFilterValues();
		// Assigned after ResetFilterValues so that the reset does not clear the new mod choice.
		modFilterValue = selected;
		List<PickerEntryObject> entries = new List<PickerEntryObject>();
		nonSearchedFilteredEntries = FilterByMod(selected);
		entries = FilterBySearch(searchIF.text, nonSearchedFilteredEntries);
		UpdateGrid(entries);
	}

	/// <summary>
	/// Disabling takes precedence and touches only entries that are still toggled on; otherwise,
	/// when rarity painting is on, the entry is enabled with rarityToSet. Only entries active in
	/// the hierarchy are painted, and each is cast with as and used directly, so the list must hold
	/// IHasRarityAndToggle entries.
	/// </summary>
	public void PaintAll()
	{
		foreach (PickerEntryObject item in GetListToCheck())
		{
			IHasRarityAndToggle hasRarityAndToggle = item as IHasRarityAndToggle;
			if (EntryPaintingTool.setDisabled && hasRarityAndToggle.IsToggled && item.gameObject.activeInHierarchy)
			{
				hasRarityAndToggle.DisableEntry();
			}
			else if (EntryPaintingTool.setRarityEnabled && item.gameObject.activeInHierarchy)
			{
				hasRarityAndToggle.EnableAndSetRarity(EntryPaintingTool.rarityToSet);
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		if (Input.GetKeyDown(KeyCode.Tab))
		{
			SwitchTeam();
		}
	}

	public void OnSwitchTeam(BaseEventData _eventData)
	{
		// Non-pointer events are ignored. A left click switches team and a right click reveals the
		// copy button.
		if (!(_eventData is PointerEventData pointerEventData))
		{
			return;
		}
		if (pointerEventData.button == PointerEventData.InputButton.Left)
		{
			SwitchTeam();
		}
		else if (pointerEventData.button == PointerEventData.InputButton.Right)
		{
			copyTeamButton.SetActive(value: true);
		}
	}

	private void SwitchTeam()
	{
		// Set before SetTeamSpecifics so that its OnSlotTypeChanged keeps the scroll position.
		quickTeamSwitched = true;
		TeamConfigPanel.instance.SwitchTeamConfig();
		SetTeamSpecifics();
	}

	protected void HideCopyText()
	{
		copySuccessText.SetActive(value: false);
	}

	/// <summary>
	/// Enables slotsParent's fitter and vertical group, then marks it and each slot for rebuild
	/// before the base update, so the slots resize to their grids.
	/// </summary>
	protected override void ForceLayoutUpdate()
	{
		slotsParent.GetComponent<ContentSizeFitter>().enabled = true;
		slotsParent.GetComponent<VerticalLayoutGroup>().enabled = true;
		LayoutRebuilder.MarkLayoutForRebuild(slotsParent.transform as RectTransform);
		foreach (RectTransform slot in slots)
		{
			LayoutRebuilder.MarkLayoutForRebuild(slot);
		}
		base.ForceLayoutUpdate();
	}
}
