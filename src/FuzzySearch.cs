/// <summary>
/// Scores how well a search matches a name: zero unless every letter of the search appears in
/// the name in order, ignoring case; more for each matched letter, for letters matched next to
/// each other and for matches at the start of a word.
/// </summary>
public static class FuzzySearch
{
	private const int LetterScore = 1;

	private const int AdjacentBonus = 5;

	private const int WordStartBonus = 2;

	public static int GetScore(string search, string target)
	{
		string s = search.ToLowerInvariant();
		string t = target.ToLowerInvariant();
		if (s.Length == 0 || s.Length > t.Length)
		{
			return 0;
		}
		// best[j]: the best score of the search so far with its last letter matched at target
		// position j, or -1 where it can't be matched there.
		int[] best = new int[t.Length];
		for (int i = 0; i < s.Length; i++)
		{
			int[] next = new int[t.Length];
			int bestBefore = -1;
			for (int j = 0; j < t.Length; j++)
			{
				next[j] = -1;
				if (t[j] == s[i])
				{
					int previous = i == 0 ? 0 : bestBefore;
					if (i > 0 && j > 0 && best[j - 1] >= 0)
					{
						previous = System.Math.Max(previous, best[j - 1] + AdjacentBonus);
					}
					if (previous >= 0)
					{
						bool wordStart = j == 0 || !char.IsLetterOrDigit(t[j - 1]);
						next[j] = previous + LetterScore + (wordStart ? WordStartBonus : 0);
					}
				}
				if (i > 0)
				{
					bestBefore = System.Math.Max(bestBefore, best[j]);
				}
			}
			best = next;
		}
		int score = 0;
		foreach (int value in best)
		{
			score = System.Math.Max(score, value);
		}
		return score;
	}
}
