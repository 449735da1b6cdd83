using System.Collections.Generic;

/// <summary>
/// The match being set up: both teams and the active mutators.
/// </summary>
public class GameInfo
{
	public TeamInfo[] team = new TeamInfo[] { new TeamInfo(), new TeamInfo() };

	public List<MutatorEntryData> activeMutators = new List<MutatorEntryData>();
}
