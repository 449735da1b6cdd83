/*
 * Skin picker for the team being configured. It offers one official entry titled DEFAULT for the
 * default actor skin plus one entry per skin in ModManager, and tints its background with the
 * team's dark color, keeping the tint's alpha, on enable and after each Tab team switch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinPicker : UIPickerBase
{
	[Header("Skin Specific Refs")]
	[SerializeField]
	protected RawImage teamColorTint;

	protected override void OnEnable()
	{
		Color dark = ColorScheme.interfaceColors[TeamConfigPanel.pickingTeam].dark;
		teamColorTint.color = new Color(dark.r, dark.g, dark.b, teamColorTint.color.a);
		base.OnEnable();
	}

	protected override List<IPickerEntryData> GetBuiltInEntries()
	{
		SkinEntryData skinEntryData = new SkinEntryData(ActorManager.instance.defaultActorSkin);
		skinEntryData.sourceMod = ModInformation.OfficialContent;
		skinEntryData.name = "DEFAULT";
		return new List<IPickerEntryData> { skinEntryData };
	}

	protected override List<IPickerEntryData> GetCustomEntries()
	{
		List<IPickerEntryData> customEntries = new List<IPickerEntryData>();
		foreach (ActorSkin actorSkin in ModManager.instance.actorSkins)
		{
			customEntries.Add(new SkinEntryData(actorSkin));
		}
		return customEntries;
	}

	protected override void Update()
	{
		base.Update();
		if (Input.GetKeyDown(KeyCode.Tab))
		{
			// Only the tint is refreshed after the switch; the entries are left as they are.
			TeamConfigPanel.instance.SwitchTeamConfig();
			Color dark = ColorScheme.interfaceColors[TeamConfigPanel.pickingTeam].dark;
			teamColorTint.color = new Color(dark.r, dark.g, dark.b, teamColorTint.color.a);
		}
	}
}
