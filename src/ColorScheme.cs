using UnityEngine;

/// <summary>
/// The interface colours of each team and the colour of each rarity tier.
/// </summary>
public static class ColorScheme
{
	public struct TeamColors
	{
		public Color dark;

		public Color normal;

		public TeamColors(Color dark, Color normal)
		{
			this.dark = dark;
			this.normal = normal;
		}
	}

	public static TeamColors[] interfaceColors = new TeamColors[]
	{
		new TeamColors(new Color(0.05f, 0.15f, 0.35f), new Color(0.2f, 0.45f, 1f)),
		new TeamColors(new Color(0.35f, 0.05f, 0.05f), new Color(1f, 0.25f, 0.2f))
	};

	static readonly Color[] rarityColors = new Color[]
	{
		new Color(0.8f, 0.8f, 0.8f),
		new Color(0.2f, 0.8f, 0.3f),
		new Color(0.95f, 0.75f, 0.1f)
	};

	public static Color GetRarityColor(RarityTier tier)
	{
		return rarityColors[(int)tier];
	}
}
