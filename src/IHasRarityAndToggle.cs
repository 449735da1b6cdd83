/// <summary>
/// An entry that can be switched on for the picking team at a rarity tier, and painted.
/// </summary>
public interface IHasRarityAndToggle
{
	bool IsToggled { get; set; }

	RarityTier RarityTier { get; set; }

	void DisableEntry();

	void EnableAndSetRarity(RarityTier rarityToSet);

	void PaintAllInCategory();
}
