/// <summary>
/// Order matters: dropdown indices are cast back to this enum.
/// </summary>
public enum RarityTier
{
	Common,
	Uncommon,
	Rare
}
