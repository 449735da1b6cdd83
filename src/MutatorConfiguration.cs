using System.Collections.Generic;

/// <summary>
/// The settings a mutator exposes for configuring, by field name.
/// </summary>
public class MutatorConfiguration
{
	public List<string> fields = new List<string>();

	public bool HasAnyFields()
	{
		return fields.Count > 0;
	}
}
