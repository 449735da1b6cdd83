/*
 * Drives the menu from text commands, standing in for the engine and the player. The constructor
 * builds the menu and runs one frame. After that, `Run` parses each command line and acts through
 * `Find`, which resolves a target by name, shown text, a `/` path or a `#n` index. Clicks, drags
 * and typing move the pointer with `Position` and then run frames so the menu reacts. `Show` and
 * `State` read the result back as text: the first from the visible UI, the second from the team
 * and mutator data the pages edit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part for the menu: runs frames and hands typed commands to its objects as
/// a player's clicks, drags, keys and typing.
/// </summary>
public class Host
{
	/// <summary>
	/// A frame lasts one thirtieth of a second. The `wait` command turns seconds into frames with
	/// this value.
	/// </summary>
	public const float FrameTime = 1f / 30f;

	public readonly MenuBuilder menu;

	/// <summary>
	/// Grows by one on every pointer move. `Position` uses it so that two moves onto the same
	/// object land on different points.
	/// </summary>
	private int pointerStep;

	public Host()
	{
		menu = MenuBuilder.Build();
		// One frame runs at once so the freshly built menu has been through a frame before the
		// first command.
		Engine.RunFrame(FrameTime);
	}

	/// <summary>
	/// Runs one command line and returns what it answers. Every command runs at least one frame.
	/// </summary>
	public string Run(string line)
	{
		// The line splits at the first space only. `click "Main Menu/Back"` gives the verb `click`
		// and the rest `"Main Menu/Back"`.
		string[] words = line.Trim().Split(' ', 2);
		string verb = words[0];
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (verb)
		{
			case "open":
				if (!MenuBuilder.PageIndices.TryGetValue(rest, out int page))
				{
					Frames(1);
					return "no page " + rest;
				}
				menu.mainMenu.OpenPageIndex(page);
				Frames(1);
				return "opened " + rest;
			case "show":
				Frames(1);
				return Show();
			case "state":
				Frames(1);
				return State();
			case "click":
				// `" right"` is six characters, so the `Substring` strips exactly that suffix
				// before the quotes are trimmed.
				bool right = rest.EndsWith(" right");
				string target = (right ? rest.Substring(0, rest.Length - 6) : rest).Trim().Trim('"');
				return Click(target, right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left);
			case "drag":
				return Drag(Words(rest));
			case "key":
				// The key name parses without regard to case, so `escape` and `Escape` both work.
				// A name that is not a `KeyCode` makes `Enum.Parse` throw.
				Input.PressKey(Enum.Parse<KeyCode>(rest, true));
				Frames(1);
				return "pressed " + rest;
			case "type":
				List<string> args = Words(rest);
				// The first word is the target, and the remaining words are joined back with
				// single spaces as the text. This means runs of spaces inside the text collapse.
				return Type(args[0], string.Join(" ", args.Skip(1)));
			case "frames":
				Frames(int.Parse(rest));
				return "ran " + rest + " frames";
			case "wait":
				float seconds = float.Parse(rest, CultureInfo.InvariantCulture);
				// For 0.1 s, 0.1/(1/30) is 3 plus a float error. Taking 0.001 off before `Ceiling`
				// keeps that at 3 and not 4. `Max` makes even a wait of 0 s run one frame.
				Frames(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 0.001f)));
				return "waited " + rest + " s";
			default:
				Frames(1);
				return "unknown command: " + line;
		}
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.RunFrame(FrameTime);
		}
	}

	/// <summary>
	/// Splits on spaces; "double quotes" keep a target with spaces together.
	/// </summary>
	private static List<string> Words(string text)
	{
		List<string> words = new List<string>();
		StringBuilder word = new StringBuilder();
		bool quoted = false;
		// The added trailing space flushes the last word. Quote marks only flip `quoted` and are
		// never kept, so `"Main Menu" Back` gives `Main Menu` and `Back`.
		foreach (char c in text + " ")
		{
			if (c == '"')
			{
				quoted = !quoted;
			}
			else if (c == ' ' && !quoted)
			{
				if (word.Length > 0)
				{
					words.Add(word.ToString());
				}
				word.Clear();
			}
			else
			{
				word.Append(c);
			}
		}
		return words;
	}

	private string Click(string target, PointerEventData.InputButton button)
	{
		GameObject found = Find(target);
		if (found == null)
		{
			Frames(1);
			return "no match: " + target;
		}
		// The pointer moves onto the object before the click, so the click happens at its
		// position.
		Input.SetMousePosition(Position(found));
		GameObject handler = UnityEngine.EventSystems.EventSystem.Click(found, button);
		// Three answers are possible. A null handler means nothing took the click, a handler equal
		// to the target adds nothing, and any other object is named after an arrow.
		string answer = "clicked " + found.name + (handler == null ? " (nothing handles it)" : handler == found ? "" : " -> " + handler.name);
		Frames(1);
		return answer;
	}

	private string Drag(List<string> targets)
	{
		// All targets are resolved before the button goes down, so one missing target aborts the
		// drag with no pointer movement at all.
		List<GameObject> found = new List<GameObject>();
		foreach (string target in targets)
		{
			GameObject go = Find(target);
			if (go == null)
			{
				Frames(1);
				return "no match: " + target;
			}
			found.Add(go);
		}
		Input.SetMouseButton(0, true);
		// Each step moves the pointer, runs a frame and then sends an enter to the object. The
		// last object also gets a left click before the button is released.
		foreach (GameObject go in found)
		{
			Input.SetMousePosition(Position(go));
			Frames(1);
			UnityEngine.EventSystems.EventSystem.Enter(go);
		}
		UnityEngine.EventSystems.EventSystem.Click(found[found.Count - 1], PointerEventData.InputButton.Left);
		Input.SetMouseButton(0, false);
		Frames(1);
		return "dragged over " + string.Join(", ", found.Select(go => go.name));
	}

	private string Type(string target, string text)
	{
		GameObject found = Find(target);
		// The input field may sit on the matched object or on any child of it. A missing object
		// and an object without a field give the same answer.
		TMP_InputField field = found == null ? null : found.GetComponentInChildren<TMP_InputField>();
		if (field == null)
		{
			Frames(1);
			return "no input field: " + target;
		}
		field.Type(text);
		Frames(1);
		// The text is typed even when the field is not interactable. The answer then reports the
		// field as locked.
		return field.interactable ? "typed \"" + text + "\" into " + found.name : found.name + " is locked";
	}

	/// <summary>
	/// The pointer over the object; each move lands on a new point, as a moving pointer does.
	/// </summary>
	private Vector3 Position(GameObject go)
	{
		pointerStep++;
		// Takes the object's local origin in world space. It is clamped to stay 10 pixels inside
		// the screen, and x is shifted by `pointerStep % 10` (steps 1 to 10 give offsets 1 to 9
		// and then 0).
		Vector3 corner = go.transform.localToWorldMatrix.MultiplyPoint(Vector3.zero);
		return new Vector3(Math.Clamp(corner.x, 0f, Screen.width - 10f) + pointerStep % 10, Math.Clamp(corner.y, 0f, Screen.height - 10f), 0f);
	}

	/// <summary>
	/// An active object by its name or the text it or its child shows; A/B is a B under an A, B#2
	/// the second match.
	/// </summary>
	public GameObject Find(string target)
	{
		int index = 1;
		int hash = target.LastIndexOf('#');
		// `Back#2` means the second match. `hash > 0` leaves a target that starts with `#` as it
		// is, and a suffix that is not a number stays part of the name.
		if (hash > 0 && int.TryParse(target.Substring(hash + 1), out int n))
		{
			index = n;
			target = target.Substring(0, hash);
		}
		List<GameObject> scope = null;
		// Each `/` part narrows the search. The first part searches every visible object in the
		// scene, and later parts search only below the previous part's matches.
		foreach (string part in target.Split('/'))
		{
			List<GameObject> candidates = new List<GameObject>();
			if (scope == null)
			{
				// The scene roots are copied with `ToList` before the walk.
				foreach (GameObject root in Engine.sceneRoots.ToList())
				{
					Walk(root, candidates);
				}
			}
			else
			{
				foreach (GameObject parent in scope)
				{
					foreach (Transform child in parent.transform)
					{
						Walk(child.gameObject, candidates);
					}
				}
			}
			scope = new List<GameObject>();
			foreach (GameObject go in candidates)
			{
				// `Walk` adds a parent before its children, so this check keeps only the outermost
				// match. A button matched through its label's text is kept, and the label itself,
				// which matches the same text, is dropped because it is under the button.
				if (Matches(go, part) && !scope.Contains(go) && !scope.Any(m => IsUnder(go, m)))
				{
					scope.Add(go);
				}
			}
		}
		// With fewer matches than the index asked for, the result is null, and callers report that
		// as no match.
		return scope.Count >= index ? scope[index - 1] : null;
	}

	private static void Walk(GameObject go, List<GameObject> all)
	{
		// An invisible object stops the walk for its whole subtree. Children of a hidden object or
		// of a transparent canvas group are therefore never candidates.
		if (!Visible(go))
		{
			return;
		}
		all.Add(go);
		foreach (Transform child in go.transform)
		{
			Walk(child.gameObject, all);
		}
	}

	/// <summary>
	/// Active, and not under a fully transparent canvas group.
	/// </summary>
	private static bool Visible(GameObject go)
	{
		CanvasGroup group = go.GetComponent<CanvasGroup>();
		// Only the object's own canvas group is checked here. Hiding below such a group comes from
		// the callers, which stop descending at it.
		return go.activeInHierarchy && (group == null || group.alpha > 0f);
	}

	private static bool IsUnder(GameObject go, GameObject ancestor)
	{
		for (Transform t = go.transform.parent; t != null; t = t.parent)
		{
			if (t.gameObject == ancestor)
			{
				return true;
			}
		}
		return false;
	}

	private static bool Matches(GameObject go, string part)
	{
		// An object matches by its own name, by its own text, or by the text of a visible direct
		// child. Deeper descendants are not checked.
		if (go.name == part || TextOf(go) == part)
		{
			return true;
		}
		foreach (Transform child in go.transform)
		{
			if (Visible(child.gameObject) && TextOf(child.gameObject) == part)
			{
				return true;
			}
		}
		return false;
	}

	private static string TextOf(GameObject go)
	{
		// A text component is checked before an input field, and an object with neither gives
		// null, which no part string equals.
		TMP_Text text = go.GetComponent<TMP_Text>();
		if (text != null)
		{
			return text.text;
		}
		TMP_InputField field = go.GetComponent<TMP_InputField>();
		return field != null ? field.text : null;
	}

	/// <summary>
	/// Each active object that shows something, indented by depth, with its text, toggle state
	/// and colour.
	/// </summary>
	public string Show()
	{
		StringBuilder output = new StringBuilder();
		// The tree starts at the canvas, so the managers object never appears in the output.
		ShowObject(menu.canvas, 0, output);
		return output.ToString().TrimEnd();
	}

	private static void ShowObject(GameObject go, int depth, StringBuilder output)
	{
		if (!Visible(go))
		{
			return;
		}
		string details = Describe(go);
		if (details != null)
		{
			// Only objects with details are printed, and only they deepen the indent. Children of
			// an unprinted object share that object's depth.
			output.Append(new string(' ', depth * 2)).Append(go.name).Append(details).Append('\n');
			depth++;
		}
		foreach (Transform child in go.transform)
		{
			ShowObject(child.gameObject, depth, output);
		}
	}

	private static string Describe(GameObject go)
	{
		Graphic graphic = go.GetComponent<Graphic>();
		Selectable selectable = go.GetComponent<Selectable>();
		GridLayoutGroup grid = go.GetComponent<GridLayoutGroup>();
		// Objects without a graphic, selectable or grid give null and are not listed, but their
		// children are still walked.
		if (graphic == null && selectable == null && grid == null)
		{
			return null;
		}
		List<string> parts = new List<string>();
		if (grid != null)
		{
			parts.Add("cells " + grid.cellSize.x + "x" + grid.cellSize.y);
		}
		if (go.GetComponent<TMP_Text>() is TMP_Text text)
		{
			parts.Add("\"" + text.text + "\"");
		}
		if (selectable is TMP_InputField field)
		{
			parts.Add("input \"" + field.text + "\"");
		}
		if (selectable is Toggle toggle)
		{
			parts.Add(toggle.isOn ? "[on]" : "[off]");
		}
		if (selectable is TMP_Dropdown)
		{
			parts.Add("dropdown");
		}
		if (selectable != null && !selectable.interactable)
		{
			parts.Add("locked");
		}
		if (graphic is RawImage raw && raw.texture != null)
		{
			parts.Add("texture " + raw.texture.width + "x" + raw.texture.height);
		}
		if (graphic is Image image && image.sprite != null)
		{
			parts.Add("image " + image.sprite.rect.width + "x" + image.sprite.rect.height);
		}
		// The colour is printed for every `RawImage`, and for other graphics only when red, green
		// and blue are not all 1. Alpha is ignored, so the half-transparent white team tint still
		// prints as `#FFFFFF`.
		if (graphic is RawImage || graphic != null && !(graphic.color.r == 1f && graphic.color.g == 1f && graphic.color.b == 1f))
		{
			parts.Add(Hex(graphic.color));
		}
		// A leaf with nothing to report is dropped. An object with children but nothing to report
		// prints its bare name as a heading.
		if (parts.Count == 0 && go.transform.childCount == 0)
		{
			return null;
		}
		return parts.Count == 0 ? "" : ": " + string.Join(" ", parts);
	}

	public static string Hex(Color c)
	{
		// Each channel is scaled to 0–255 and rounded. Red 1, green 0.5, blue 0 gives 255, 127.5
		// rounded to even 128, and 0, which reads `#FF8000`.
		return "#" + ((int)Math.Round(c.r * 255)).ToString("X2") + ((int)Math.Round(c.g * 255)).ToString("X2") + ((int)Math.Round(c.b * 255)).ToString("X2");
	}

	/// <summary>
	/// What the pages edit: each team's loadout and skin, the active mutators, the dirty flags,
	/// the picking team and the page open.
	/// </summary>
	public string State()
	{
		StringBuilder output = new StringBuilder();
		// The first page in `PageIndices` whose object is active is named. When none is active,
		// the line reads `none`.
		string open = MenuBuilder.PageIndices.FirstOrDefault(p => menu.mainMenu.pages[p.Value].activeSelf).Key ?? "none";
		output.Append("page: ").Append(open).Append('\n');
		output.Append("picking team: ").Append(TeamConfigPanel.pickingTeam).Append('\n');
		GameInfo info = GameManager.instance.gameInfo;
		for (int team = 0; team < info.team.Length; team++)
		{
			TeamInfo teamInfo = info.team[team];
			output.Append("team ").Append(team).Append(InstantActionConfigMenu.teamDirty[team] ? " (dirty)" : "").Append('\n');
			List<string> weapons = new List<string>();
			foreach (WeaponManager.WeaponEntry weapon in WeaponManager.instance.allWeapons)
			{
				// Weapons are listed in `allWeapons` order, each with the tier the team's loadout
				// gives it. Weapons the team lacks are left out.
				if (teamInfo.availableWeapons.IsAvailable(weapon, out RarityTier tier))
				{
					weapons.Add(weapon.name + " " + tier);
				}
			}
			output.Append("  weapons: ").Append(string.Join(", ", weapons)).Append('\n');
			output.Append("  vehicles: ").Append(Slots(teamInfo.vehicleSlot)).Append('\n');
			output.Append("  turrets: ").Append(Slots(teamInfo.turretSlot)).Append('\n');
			output.Append("  skin: ").Append(teamInfo.skin == null ? "none" : teamInfo.skin.name).Append('\n');
		}
		output.Append("active mutators: ").Append(string.Join(", ", info.activeMutators.Select(m => m.name))).Append('\n');
		output.Append("game config dirty: ").Append(InstantActionConfigMenu.gameConfigDirty);
		return output.ToString();
	}

	private static string Slots<T>(Dictionary<T, PrefabLoadout> slots)
	{
		List<string> items = new List<string>();
		foreach (KeyValuePair<T, PrefabLoadout> slot in slots)
		{
			foreach (GameObject prefab in slot.Value.AllPrefabs())
			{
				// The call is made only for the tier it sets, and its return value is ignored.
				slot.Value.IsAvailable(prefab, out RarityTier tier);
				items.Add(slot.Key + ": " + prefab.name + " " + tier);
			}
		}
		return string.Join(", ", items);
	}
}
