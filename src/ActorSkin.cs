/// <summary>
/// A skin for the soldiers of a team.
/// </summary>
public class ActorSkin
{
	public string name;

	public ModInformation sourceMod;

	public MeshSkin characterSkin;
}
