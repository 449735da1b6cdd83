using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A full-screen blocker below the open menus: while any listener is registered it catches the
/// next click outside them and calls the listeners.
/// </summary>
public class BlockAndCheckClicks : MonoBehaviour, IPointerClickHandler
{
	public static BlockAndCheckClicks instance;

	private static List<UnityAction> listeners = new List<UnityAction>();

	private void Awake()
	{
		instance = this;
		// Listeners of a previous menu are dropped; the blocker shows only once one registers.
		listeners.Clear();
		gameObject.SetActive(false);
	}

	public static void StartListener(UnityAction action)
	{
		listeners.Add(action);
		instance.gameObject.SetActive(true);
	}

	public static void StopListener(UnityAction action)
	{
		listeners.Remove(action);
		instance.gameObject.SetActive(listeners.Count > 0);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		foreach (UnityAction action in listeners.ToArray())
		{
			action();
		}
	}
}
