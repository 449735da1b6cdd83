/*
 * Base for a picker tile. It queues itself once for loading; a subclass fills image and calls
 * SetTitleAndImage, which sets the title, sprite and aspect ratio and re-sorts the tile by name. A
 * left click selects, and other buttons open the shared options menu.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class PickerEntryObject : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	[NonSerialized]
	public Sprite image;

	[SerializeField]
	private TextMeshProUGUI titleComp;

	[SerializeField]
	private Image imageComp;

	[SerializeField]
	public IPickerEntryData entryData;

	protected RectTransform rectTransform;

	public string displayName;

	public bool hasLoadedImageAndData { get; protected set; }

	protected virtual void Update()
	{
		// The queued flag stops requeuing while loading is pending, and hasLoadedImageAndData
		// stops it once loading is done.
		if (!queuedLoadImageAndData && !hasLoadedImageAndData)
		{
			queuedLoadImageAndData = true;
			UIPickerBase.QueueLoadData(this);
		}
	}

	public virtual void SetTitleAndImage(string title)
	{
		displayName = title;
		titleComp.text = title;
		if (image != null)
		{
			imageComp.sprite = image;
			float width = image.rect.width;
			float height = image.rect.height;
			// Width over height; for example, a 512 by 256 sprite gives 2.
			float aspectRatio = width / height;
			imageComp.GetComponent<AspectRatioFitter>().aspectRatio = aspectRatio;
		}
		UIPickerBase.instance.SortInHierarchyByName(this);
	}

	public void SetPreviewImageToModIcon()
	{
		ModInformation mod = entryData.GetMod();
		// Returns without an image unless the mod has loaded content with an icon.
		if (!mod.HasLoadedContent() || !mod.content.HasIconImage())
		{
			return;
		}
		if (mod.iconTexture != null)
		{
			image = Sprite.Create(mod.iconTexture, new Rect(0f, 0f, mod.iconTexture.width, mod.iconTexture.height), Vector2.zero, 100f);
			hasImage = true;
		}
	}

	protected bool queuedLoadImageAndData;

	protected bool hasImage;

	public abstract void LoadImageAndData();

	public abstract void Select();

	public void FilterByMod()
	{
		UIPickerBase.instance.OnModFilterUpdate(entryData.GetMod());
	}

	public void FilterByAuthor()
	{
		UIPickerBase.instance.OnFilterByAuthor(entryData.GetMod());
	}

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		if (eventData.button == PointerEventData.InputButton.Left)
		{
			Select();
		}
		else
		{
			UIPickerBase.instance.pickerEntryOptions.Show(this);
		}
	}
}
