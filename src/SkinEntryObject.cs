/*
 * Picker entry for one actor skin. It applies the skin to a preview rig, renders it at frame end
 * into a new 512 by 512 texture used as its image, or falls back to the mod icon. Selecting it
 * assigns the skin to the picking team, marks that team dirty and opens a menu page.
 */
using System.Collections;
using UnityEngine;

public class SkinEntryObject : PickerEntryObject
{
	[Space]
	[SerializeField]
	private GameObject actorsPrefab;

	private SkinEntryData _entry;

	private bool isCastEntryInitialized;

	public SkinEntryData CastedEntry
	{
		get
		{
			if (!isCastEntryInitialized)
			{
				_entry = entryData as SkinEntryData;
				isCastEntryInitialized = true;
			}
			return _entry;
		}
	}

	public override void LoadImageAndData()
	{
		SkinnedMeshRenderer[] renderers = actorsPrefab.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			actorsPrefab.transform.localPosition = Vector3.zero;
			actorsPrefab.transform.localRotation = Quaternion.identity;
			actorsPrefab.transform.localScale = Vector3.one;
			// Index i pairs each renderer with the skin's mesh at the same index.
			ActorManager.ApplyOverrideMeshSkin(renderers[i], CastedEntry.skin.characterSkin, i);
		}
		CastedEntry.texture = new Texture2D(512, 512, TextureFormat.ARGB32, mipChain: false);
		StartCoroutine(RenderTexture());
	}

	private IEnumerator RenderTexture()
	{
		// Rendering waits for the end of the frame, then one more frame passes before the texture
		// is used.
		yield return new WaitForEndOfFrame();
		actorsPrefab.SetActive(value: true);
		GamePreview.RenderSkinPreview(actorsPrefab, CastedEntry.texture);
		yield return null;
		if (CastedEntry.texture != null)
		{
			// The rect matches the 512 by 512 texture created in LoadImageAndData.
			image = Sprite.Create(CastedEntry.texture, new Rect(0f, 0f, 512f, 512f), Vector2.zero, 100f);
			hasImage = true;
		}
		else
		{
			SetPreviewImageToModIcon();
		}
		SetTitleAndImage(CastedEntry.GetName());
		hasLoadedImageAndData = true;
	}

	public override void Select()
	{
		GameManager.instance.gameInfo.team[TeamConfigPanel.pickingTeam].skin = CastedEntry.skin;
		InstantActionConfigMenu.SetTeamDirty(TeamConfigPanel.pickingTeam, dirty: true);
		MainMenu.instance.OpenPageIndex(16);
	}
}
