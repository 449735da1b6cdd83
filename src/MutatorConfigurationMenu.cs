using TMPro;
using UnityEngine;

/// <summary>
/// The page on which one mutator's settings are configured.
/// </summary>
public class MutatorConfigurationMenu : MonoBehaviour
{
	public static MutatorConfigurationMenu instance;

	[SerializeField]
	private TextMeshProUGUI titleText;

	private MutatorEntryData mutator;

	private void Awake()
	{
		instance = this;
	}

	public void SetMutator(MutatorEntryData mutator)
	{
		this.mutator = mutator;
		titleText.text = mutator.name;
	}
}
