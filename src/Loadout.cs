using System.Collections.Generic;

/// <summary>
/// Items a team may use, each at most once and with its rarity tier. Teams start empty.
/// </summary>
public class Loadout<T>
{
	protected List<T> items = new List<T>();

	protected List<RarityTier> tiers = new List<RarityTier>();

	/// <summary>
	/// Adds the item, or changes its tier when it is already there.
	/// </summary>
	public void Add(T item, RarityTier tier)
	{
		int index = items.IndexOf(item);
		if (index == -1)
		{
			items.Add(item);
			tiers.Add(tier);
		}
		else
		{
			tiers[index] = tier;
		}
	}

	public void Remove(T item)
	{
		int index = items.IndexOf(item);
		if (index != -1)
		{
			items.RemoveAt(index);
			tiers.RemoveAt(index);
		}
	}

	public bool Contains(T item)
	{
		return items.Contains(item);
	}

	public bool IsAvailable(T item, out RarityTier tier)
	{
		int index = items.IndexOf(item);
		tier = index == -1 ? RarityTier.Common : tiers[index];
		return index != -1;
	}
}
