/*
 * Picker entry for one mutator. It loads the preview and description, shows the config button only
 * when the configuration has fields, and on select flips its toggle and adds or removes the
 * mutator in the game's active list.
 */
using UnityEngine;
using UnityEngine.UI;

public class MutatorEntryObject : PickerEntryObject
{
	public TMPro.TextMeshProUGUI descriptionComp;

	public Button configButton;

	public Toggle mutatorToggle;

	private MutatorEntryData _entry;

	private bool isCastEntryInitialized;

	/// <summary>
	/// Casts entryData once and caches the result, including null when entryData is not a
	/// MutatorEntryData.
	/// </summary>
	public MutatorEntryData CastedEntry
	{
		get
		{
			if (!isCastEntryInitialized)
			{
				_entry = entryData as MutatorEntryData;
				isCastEntryInitialized = true;
			}
			return _entry;
		}
	}

	public void OnConfigButtonPressed()
	{
		MainMenu.instance.OpenPageIndex(10);
		MutatorConfigurationMenu.instance.SetMutator(CastedEntry);
	}

	public override void LoadImageAndData()
	{
		if (CastedEntry.configuration.HasAnyFields())
		{
			// Wired here so that entries with no fields get no handler and their button is hidden
			// instead.
			configButton.onClick.AddListener(OnConfigButtonPressed);
		}
		else
		{
			configButton.gameObject.SetActive(value: false);
		}
		if (CastedEntry.menuImage != null)
		{
			// The sprite spans the whole texture, with a bottom-left pivot and 100 pixels per
			// unit.
			image = Sprite.Create(CastedEntry.menuImage, new Rect(0f, 0f, CastedEntry.menuImage.width, CastedEntry.menuImage.height), Vector2.zero, 100f);
			hasImage = true;
		}
		if (!hasImage)
		{
			SetPreviewImageToModIcon();
		}
		SetTitleAndImage(CastedEntry.name);
		// Written back so the data holds the final preview, including a mod icon fallback. With no
		// image at all, the data keeps no image.
		if (image != null)
		{
			CastedEntry.menuImage = image.texture;
		}
		hasLoadedImageAndData = true;
	}

	public override void SetTitleAndImage(string title)
	{
		descriptionComp.text = CastedEntry.description;
		base.SetTitleAndImage(title);
	}

	public override void Select()
	{
		// The toggle flips first, and its new state decides whether the mutator is added or
		// removed.
		mutatorToggle.isOn = !mutatorToggle.isOn;
		InstantActionConfigMenu.gameConfigDirty = true;
		if (mutatorToggle.isOn)
		{
			GameManager.instance.gameInfo.activeMutators.Add(CastedEntry);
		}
		else
		{
			GameManager.instance.gameInfo.activeMutators.Remove(CastedEntry);
		}
	}
}
