/// <summary>
/// Holds the game-mode flag that decides whether the player has all weapons.
/// </summary>
public class GameModeParameters
{
	public bool playerHasAllWeapons;
}
