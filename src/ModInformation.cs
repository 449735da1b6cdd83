/*
 * Describes where content comes from: a mod with a title, an author ID, a loaded-content record
 * and an icon, or the shared official entry.
 */
using UnityEngine;

/// <summary>
/// A loaded mod, or the game's own content.
/// </summary>
public class ModInformation
{
	/// <summary>
	/// One shared entry for all the game's own content. Author ID 0 and the official flag set it
	/// apart from mods.
	/// </summary>
	public static readonly ModInformation OfficialContent = new ModInformation("OFFICIAL", 0, new ModContentInformation("icon.png"), new Texture2D(256, 256))
	{
		isOfficialContent = true
	};

	public string title;

	public ulong authorID;

	public bool isOfficialContent;

	public Texture2D iconTexture;

	public ModContentInformation content;

	public ModInformation(string title, ulong authorID, ModContentInformation content, Texture2D iconTexture)
	{
		this.title = title;
		this.authorID = authorID;
		this.content = content;
		this.iconTexture = iconTexture;
	}

	public bool HasLoadedContent()
	{
		// True only when a content record was given.
		return content != null;
	}
}
