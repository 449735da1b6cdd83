using UnityEngine;

/// <summary>
/// The match setup menu. Dirty flags tell it which settings changed since it last applied them.
/// </summary>
public class InstantActionConfigMenu : MonoBehaviour
{
	public static bool gameConfigDirty;

	public static bool[] teamDirty = new bool[2];

	public static void SetTeamDirty(int team, bool dirty)
	{
		teamDirty[team] = dirty;
	}
}
