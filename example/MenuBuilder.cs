/*
 * Builds the whole menu the command host drives. `Build` first resets the engine and the game's
 * static state, then builds the manager object and loads the content into it. After that it builds
 * the main menu, the team and mutator-settings pages, the four picker pages and a full-screen
 * click blocker, and finally opens the team page. Each picker page is assembled by `PickerBase`
 * and, for vehicles and weapons, by `MultipleSlots`. Their objects are attached to the picker's
 * fields by name through `Set`. The picker helpers share the `scroll` field, so `MultipleSlots`
 * must follow `PickerBase` for the same page.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Scene;

/// <summary>
/// Builds the menu once, the way the engine loads its scene: managers, main menu with its pages,
/// the four picker pages with every object their fields name, and the content.
/// </summary>
public class MenuBuilder
{
	/// <summary>
	/// Page indices in `mainMenu.pages`. `TeamPage` is the highest, and the list is padded up to
	/// it.
	/// </summary>
	public const int MutatorConfigPage = 10, VehiclesPage = 11, WeaponsPage = 12, SkinsPage = 13, MutatorsPage = 14, TeamPage = 16;

	/// <summary>
	/// Maps the page names the `open` command accepts to these indices.
	/// </summary>
	public static readonly Dictionary<string, int> PageIndices = new Dictionary<string, int>
	{
		{ "vehicles", VehiclesPage }, { "weapons", WeaponsPage }, { "skins", SkinsPage }, { "mutators", MutatorsPage }, { "team", TeamPage }, { "mutator settings", MutatorConfigPage }
	};

	public GameObject canvas;

	public MainMenu mainMenu;

	/// <summary>
	/// Set by `PickerBase` to the current page's scroll view and read by `MultipleSlots` for the
	/// same page.
	/// </summary>
	private GameObject scroll;

	public static MenuBuilder Build()
	{
		// The engine is reset before anything is built, and the statics straight after, so each
		// build starts from a fresh scene and a fresh game state.
		Engine.Reset();
		ResetGameState();
		MenuBuilder menu = new MenuBuilder();
		menu.BuildAll();
		return menu;
	}

	/// <summary>
	/// The game's static state as it is when the game starts.
	/// </summary>
	private static void ResetGameState()
	{
		// These statics survive between builds and would otherwise carry the previous run's team,
		// picker, dirty flags and paint-drag state.
		TeamConfigPanel.pickingTeam = 0;
		UIPickerBase.instance = null;
		PickerEntryGroup.isLarge = false;
		WeaponManager.OFFICIAL_WEAPON_TAGS.Clear();
		InstantActionConfigMenu.gameConfigDirty = false;
		InstantActionConfigMenu.teamDirty = new bool[2];
		EntryPaintingTool.isDraging = false;
	}

	private void BuildAll()
	{
		// The managers and their content come first, so the pickers built later find the content
		// already loaded.
		GameObject managers = Make("Managers", (Transform)null);
		GameManager game = managers.AddComponent<GameManager>();
		ModManager mods = managers.AddComponent<ModManager>();
		WeaponManager weapons = managers.AddComponent<WeaponManager>();
		ActorManager actors = managers.AddComponent<ActorManager>();
		Content.Load(game, mods, weapons, actors);

		canvas = Make("Canvas", (Transform)null);
		((RectTransform)canvas.transform).anchoredPosition = new Vector2(960f, 540f);
		// The main menu object stays inactive until every page is built and is only switched on at
		// the end. In Unity, components added to an inactive object do not get `Awake` until it is
		// activated, so that setup runs with everything in place.
		GameObject menuObject = Make("Main Menu", canvas, false);
		mainMenu = menuObject.AddComponent<MainMenu>();
		// The back button always leads to the team page.
		Button back = Button("Back", canvas, "BACK", () => mainMenu.OpenPageIndex(TeamPage));
		mainMenu.backButton = back.gameObject;
		// Adds nulls up to index `TeamPage`, so `Page` can assign by index. Indices that no page
		// uses stay null.
		for (int i = 0; i <= TeamPage; i++)
		{
			mainMenu.pages.Add(null);
		}

		GameObject teamPage = Page("Team", TeamPage);
		teamPage.AddComponent<TeamConfigPanel>();
		Text("Title", teamPage, "TEAM SETUP");

		GameObject configPage = Page("Mutator Settings", MutatorConfigPage);
		MutatorConfigurationMenu config = configPage.AddComponent<MutatorConfigurationMenu>();
		Set(config, "titleText", Text("Mutator Name", configPage, ""));

		BuildVehicles();
		BuildWeapons();
		BuildSkins();
		BuildMutators();

		GameObject blocker = Make("Click Blocker", canvas);
		RectTransform blockerRect = (RectTransform)blocker.transform;
		blockerRect.anchorMin = Vector2.zero;
		blockerRect.anchorMax = Vector2.one;
		// The blocker spans the whole canvas and sorts at 29000, below the pop-ups at 30000. Its
		// colour is fully transparent.
		Sort(blocker, 29000);
		blocker.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		blocker.AddComponent<BlockAndCheckClicks>();

		menuObject.SetActive(true);
		mainMenu.OpenPageIndex(TeamPage);
	}

	private GameObject Page(string name, int index)
	{
		// Pages start inactive and are registered at their index. Opening a page is left to
		// `OpenPageIndex`.
		GameObject page = Make(name, canvas, false);
		page.AddComponent<Image>();
		mainMenu.pages[index] = page;
		return page;
	}

	private void BuildVehicles()
	{
		GameObject page = Page("Vehicles", VehiclesPage);
		VehiclePicker picker = page.AddComponent<VehiclePicker>();
		// Each picker gets its own header filter options. Only vehicles and weapons are paintable,
		// and only they get per-team slots.
		GameObject header = PickerBase(picker, page, "VEHICLES", VehicleEntry(), true, "FILTER", "SHOW ALL", "MOD", "TYPE", "RARITY", "ENABLED");
		MultipleSlots(picker, page, header);
		// The type dropdown is added after `MultipleSlots`, so it comes after the slot objects in
		// the header.
		Set(picker, "typeDD", NestedDropdown("Type List", header));
	}

	private void BuildWeapons()
	{
		GameObject page = Page("Weapons", WeaponsPage);
		WeaponPicker picker = page.AddComponent<WeaponPicker>();
		GameObject header = PickerBase(picker, page, "WEAPONS", WeaponEntry(), true, "FILTER", "MOD", "RARITY", "ENABLED");
		MultipleSlots(picker, page, header);
	}

	private void BuildSkins()
	{
		GameObject page = Page("Skins", SkinsPage);
		SkinPicker picker = page.AddComponent<SkinPicker>();
		GameObject header = PickerBase(picker, page, "SKINS", SkinEntry(), false, "FILTER", "MOD");
		// Skins get a team tint but no team switch or slots.
		Set(picker, "teamColorTint", TeamTint(header));
	}

	private void BuildMutators()
	{
		GameObject page = Page("Mutators", MutatorsPage);
		MutatorPicker picker = page.AddComponent<MutatorPicker>();
		GameObject header = PickerBase(picker, page, "MUTATORS", MutatorEntry(), false, "FILTER", "MOD");
		Button("Toggle All", header, "TOGGLE ALL", picker.ToggleAll);
	}

	/// <summary>
	/// The objects every picker names: header filters, search, content grid, panels and pop-up.
	/// </summary>
	private GameObject PickerBase(UIPickerBase picker, GameObject page, string title, GameObject entryPrefab, bool paintable, params string[] filterOptions)
	{
		// The picker's fields are set by name to the objects built here. The entry prefab becomes
		// the template for the grid's entries.
		GameObject header = Make("Header", page);
		Text("Title", header, title);

		GameObject filter = Make("Filter", header);
		TMP_Dropdown_Nestable filterDD = filter.AddComponent<TMP_Dropdown_Nestable>();
		filterDD.AddOptions(new List<string>(filterOptions));
		Set(picker, "headerFilterDD", filterDD);
		Set(picker, "mainFilterText", Text("Filter Label", filter, "FILTER"));
		Set(picker, "modDD", NestedDropdown("Mod List", header));

		GameObject search = Make("Search", header);
		search.AddComponent<Image>();
		Set(picker, "searchIF", search.AddComponent<TMP_InputField>());
		// The clear-search button is created with no action here.
		Set(picker, "clearSearchBtn", Button("Clear Search", header, "X", null));
		Button("Clear Filters", header, "CLEAR FILTERS", picker.ClearFilters);
		Button("Cell Size", header, "CELL SIZE", picker.SwitchCellSize);

		scroll = Make("Scroll", page);
		scroll.AddComponent<ScrollRect>();
		Set(picker, "contentRect", Grid("Content", scroll).transform);
		// The no-entries panel starts inactive, while the loading text starts active.
		Set(picker, "noEntriesFoundPanel", Text("No Entries", page, "NO ENTRIES FOUND", false).gameObject);
		Set(picker, "loadingCircle", Text("Loading", page, "LOADING...").gameObject);
		Set(picker, "pickerEntryPrefab", entryPrefab);

		// The entry options pop-up starts inactive and sorts at 30000, above the click blocker.
		// The paint-by-tag button exists only on paintable pickers.
		GameObject options = Make("Entry Options", page, false);
		Sort(options, 30000);
		options.AddComponent<Image>();
		PickerEntryOptions optionsMenu = options.AddComponent<PickerEntryOptions>();
		Button("Filter By Mod", options, "FILTER BY MOD", optionsMenu.CallFilterByMod);
		Button("Filter By Author", options, "FILTER BY AUTHOR", optionsMenu.CallFilterByAuthor);
		if (paintable)
		{
			Button("Paint All In Tag", options, "PAINT ALL IN TAG", optionsMenu.CallPaintAllInTag);
		}
		return header;
	}

	/// <summary>
	/// The objects of pickers with per-tag slots that switch between teams.
	/// </summary>
	private void MultipleSlots(MultipleSlotPicker picker, GameObject page, GameObject header)
	{
		GameObject teamSwitch = Make("Team Switch", header);
		teamSwitch.AddComponent<Image>();
		// Clicking the team switch calls the picker's `OnSwitchTeam` through a pointer-click
		// relay.
		teamSwitch.AddComponent<EventTriggerOnPointerClick>().onPointerClick.AddListener(picker.OnSwitchTeam);
		Text("Label", teamSwitch, "SWITCH TEAM");
		Set(picker, "teamColorTint", TeamTint(header));
		// The copy button and its success text both start inactive.
		Set(picker, "copyTeamButton", Button("Copy Team", header, "COPY TO OTHER TEAM", picker.CopyToOtherTeam, false).gameObject);
		Set(picker, "copySuccessText", Text("Copied", header, "COPIED", false).gameObject);
		Set(picker, "rarityDD", NestedDropdown("Rarity List", header));

		GameObject slot = Make("Slot", header);
		TMP_Dropdown slotDD = slot.AddComponent<TMP_Dropdown>();
		slotDD.captionText = Text("Slot Label", slot, "ANY");
		// The slot dropdown starts with the single option `ANY`. Its changes go to
		// `OnSlotTypeChanged`.
		slotDD.AddOptions(new List<string> { "ANY" });
		slotDD.onValueChanged.AddListener(picker.OnSlotTypeChanged);
		Set(picker, "currentSlotDD", slotDD);

		Button("Paint All", header, "PAINT ALL", picker.PaintAll);
		GameObject painting = Make("Painting", header);
		List<Toggle> modes = new List<Toggle>();
		// One toggle per paint mode, in the order disable, common, uncommon, rare. The painting
		// tool receives them in this order.
		foreach (string mode in new[] { "DISABLE", "COMMON", "UNCOMMON", "RARE" })
		{
			modes.Add(Toggle("Paint " + mode, painting, mode));
		}
		Set(painting.AddComponent<EntryPaintingTool>(), "modeToggles", modes);
		Set(picker, "painting", painting.GetComponent<EntryPaintingTool>());

		Set(picker, "scrollRect", scroll.GetComponent<ScrollRect>());
		GameObject slots = Make("Slots", scroll);
		slots.AddComponent<ContentSizeFitter>();
		slots.AddComponent<VerticalLayoutGroup>();
		// Sibling index 0 puts the slot list ahead of the content grid inside the scroll view.
		slots.transform.SetSiblingIndex(0);
		Set(picker, "slotsParent", slots.transform);

		// The template for each tag slot, with a title and its own entry grid.
		GameObject slotPrefab = GameObject.CreatePrefab("Tag Slot");
		slotPrefab.AddComponent<Image>();
		Text("Slot Title", slotPrefab, "");
		Grid("Content", slotPrefab);
		Set(picker, "slotPrefab", slotPrefab);
	}

	private static RawImage TeamTint(GameObject header)
	{
		RawImage tint = Make("Team Tint", header).AddComponent<RawImage>();
		// White at half alpha.
		tint.color = new Color(1f, 1f, 1f, 0.5f);
		return tint;
	}

	private static GameObject Grid(string name, GameObject parent)
	{
		GameObject grid = Make(name, parent);
		grid.AddComponent<GridLayoutGroup>();
		grid.AddComponent<PickerEntryGroup>();
		return grid;
	}

	/// <summary>
	/// A button dropdown nested in a header filter item; its list stays hidden until shown.
	/// </summary>
	private static NestedButtonDropdown NestedDropdown(string name, GameObject header)
	{
		// Built inactive and switched on only after its fields and children are set, so its own
		// setup runs with everything in place.
		GameObject root = Make(name, header, false);
		NestedButtonDropdown dropdown = root.AddComponent<NestedButtonDropdown>();
		Set(dropdown, "label", Text("Choice", root, "", false));
		GameObject list = Make("List", root);
		Sort(list, 30000);
		CanvasGroup group = list.AddComponent<CanvasGroup>();
		// Alpha 0 hides the list. The host's visibility check also treats it, and everything under
		// it, as hidden.
		group.alpha = 0f;
		Set(dropdown, "canvasGroup", group);
		Set(dropdown, "scrollRect", list.AddComponent<ScrollRect>());
		Set(dropdown, "contentRect", (RectTransform)Make("Options", list).transform);
		GameObject button = GameObject.CreatePrefab("Option");
		button.AddComponent<Image>();
		button.AddComponent<EventTriggerOnPointerClick>();
		Text("Label", button, "");
		Set(dropdown, "buttonPrefab", button);
		root.SetActive(true);
		return dropdown;
	}

	/// <summary>
	/// The parts every entry prefab shows: its title and image.
	/// </summary>
	private static GameObject Entry<T>(string name) where T : PickerEntryObject
	{
		// Every entry prefab has a background image, a title and an image kept at its aspect
		// ratio. The subtype's own parts are added by the callers below.
		GameObject prefab = GameObject.CreatePrefab(name);
		prefab.AddComponent<Image>();
		T entry = prefab.AddComponent<T>();
		Set(entry, "titleComp", Text("Title", prefab, ""));
		GameObject image = Make("Image", prefab);
		image.AddComponent<AspectRatioFitter>();
		Set(entry, "imageComp", image.AddComponent<Image>());
		return prefab;
	}

	private static GameObject VehicleEntry()
	{
		GameObject prefab = Entry<VehicleEntryObject>("Vehicle Entry");
		VehicleEntryObject entry = prefab.GetComponent<VehicleEntryObject>();
		Set(entry, "rawImage", Make("Preview", prefab).AddComponent<RawImage>());
		entry.rarityText = Text("Rarity", prefab, "");
		entry.vehicleToggle = Toggle("Toggle", prefab, null);
		entry.toggledBorder = Make("Border", prefab).AddComponent<Image>();
		// The team flag starts inactive.
		Set(entry, "teamActiveFlag", Make("Team Flag", prefab, false).AddComponent<RawImage>());
		return prefab;
	}

	private static GameObject WeaponEntry()
	{
		GameObject prefab = Entry<WeaponEntryObject>("Weapon Entry");
		WeaponEntryObject entry = prefab.GetComponent<WeaponEntryObject>();
		entry.rarityText = Text("Rarity", prefab, "");
		entry.weaponToggle = Toggle("Toggle", prefab, null);
		entry.toggledBorder = Make("Border", prefab).AddComponent<Image>();
		entry.toggledstar = Make("Star", prefab).AddComponent<RawImage>();
		// The player-only label starts inactive.
		Set(entry, "playerOnlyObj", Text("Player Only", prefab, "PLAYER ONLY", false).gameObject);
		Set(entry, "teamActiveFlag", Make("Team Flag", prefab, false).AddComponent<RawImage>());
		return prefab;
	}

	private static GameObject SkinEntry()
	{
		GameObject prefab = Entry<SkinEntryObject>("Skin Entry");
		// The body and head renderers sit under an inactive holder that the skin entry keeps as
		// its actor prefab.
		GameObject actors = Make("Actors", prefab, false);
		Make("Body", actors).AddComponent<SkinnedMeshRenderer>();
		Make("Head", actors).AddComponent<SkinnedMeshRenderer>();
		Set(prefab.GetComponent<SkinEntryObject>(), "actorsPrefab", actors);
		return prefab;
	}

	private static GameObject MutatorEntry()
	{
		GameObject prefab = Entry<MutatorEntryObject>("Mutator Entry");
		MutatorEntryObject entry = prefab.GetComponent<MutatorEntryObject>();
		entry.descriptionComp = Text("Description", prefab, "");
		entry.mutatorToggle = Toggle("Toggle", prefab, null);
		entry.configButton = Button("Config", prefab, "CONFIG", null);
		return prefab;
	}
}
