using UnityEngine;

/// <summary>
/// The mesh that replaces a character's own when the skin is applied.
/// </summary>
public class MeshSkin
{
	public Mesh overrideMesh;
}
