using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The paint mode that clicks and drags over entries apply: disable, or enable at a tier.
/// </summary>
public class EntryPaintingTool : MonoBehaviour
{
	public static bool isDraging;

	public static bool setDisabled;

	public static bool setRarityEnabled;

	public static RarityTier rarityToSet;

	/// <summary>
	/// Toggle 0 disables; toggles 1 to 3 enable at Common, Uncommon and Rare.
	/// </summary>
	[SerializeField]
	private List<Toggle> modeToggles = new List<Toggle>();

	private int mode;

	private Vector3 lastMousePosition;

	private void Awake()
	{
		for (int i = 0; i < modeToggles.Count; i++)
		{
			int toggleMode = i;
			modeToggles[i].onValueChanged.AddListener(delegate (bool isOn)
			{
				SetMode(isOn ? toggleMode : mode);
			});
		}
	}

	public void ResetToggle()
	{
		SetMode(0);
	}

	private void SetMode(int newMode)
	{
		mode = newMode;
		setDisabled = newMode == 0;
		setRarityEnabled = newMode != 0;
		if (newMode != 0)
		{
			rarityToSet = (RarityTier)(newMode - 1);
		}
		for (int i = 0; i < modeToggles.Count; i++)
		{
			modeToggles[i].SetIsOnWithoutNotify(i == newMode);
		}
	}

	private void Update()
	{
		if (!Input.GetMouseButton(0))
		{
			isDraging = false;
		}
		else if (Input.mousePosition != lastMousePosition)
		{
			isDraging = true;
		}
		lastMousePosition = Input.mousePosition;
	}
}
