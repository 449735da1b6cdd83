/*
 * Holds the game's current settings and makes the last manager to wake up reachable through the
 * static `instance`.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public static GameManager instance;

	public GameInfo gameInfo = new GameInfo();

	public GameModeParameters gameModeParameters = new GameModeParameters();

	private void Awake()
	{
		// Set on `Awake`, so `instance` is only valid once a manager has woken. `TeamConfigPanel`
		// and the host read team data through it.
		instance = this;
	}
}
