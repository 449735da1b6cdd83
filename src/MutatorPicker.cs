/*
 * Lists built-in mutators plus loaded mutators from non-official mods, and syncs each toggle to
 * the game's active mutators on enable and after entries finish loading.
 */
using System.Collections.Generic;
using System.Linq;

public class MutatorPicker : UIPickerBase
{
	protected override void OnEnable()
	{
		base.OnEnable();
		SetActiveToggled();
	}

	protected override List<IPickerEntryData> GetBuiltInEntries()
	{
		return new List<IPickerEntryData>(ModManager.instance.builtInMutators);
	}

	protected override List<IPickerEntryData> GetCustomEntries()
	{
		return new List<IPickerEntryData>(from m in ModManager.instance.loadedMutators
			where !m.sourceMod.isOfficialContent
			select m);
	}

	protected override void FinishedAddingEntries()
	{
		base.FinishedAddingEntries();
		SetActiveToggled();
	}

	private void SetActiveToggled()
	{
		foreach (MutatorEntryObject entryPanel in entryPanels)
		{
			if (GameManager.instance.gameInfo.activeMutators.Contains(entryPanel.CastedEntry))
			{
				entryPanel.mutatorToggle.isOn = true;
			}
			else
			{
				entryPanel.mutatorToggle.isOn = false;
			}
		}
	}

	public void ToggleAll()
	{
		// The count is read once: with none active, each unticked entry is selected; with any
		// active, each ticked entry is selected. For example, with 2 of 5 active, both are turned
		// off.
		int count = GameManager.instance.gameInfo.activeMutators.Count;
		foreach (MutatorEntryObject entryPanel in entryPanels)
		{
			if (count == 0 && !entryPanel.mutatorToggle.isOn)
			{
				entryPanel.Select();
			}
			else if (count > 0 && entryPanel.mutatorToggle.isOn)
			{
				entryPanel.Select();
			}
		}
	}
}
