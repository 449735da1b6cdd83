using System.Collections.Generic;
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	public static MainMenu instance;

	public GameObject backButton;

	/// <summary>
	/// The menu's pages by index; 10 is the mutator configuration, 16 the team page.
	/// </summary>
	public List<GameObject> pages = new List<GameObject>();

	private int openPage = -1;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Hides the open page and shows this one. Pages that need no back button hide it again.
	/// </summary>
	public void OpenPageIndex(int index)
	{
		if (openPage != -1)
		{
			pages[openPage].SetActive(false);
		}
		openPage = index;
		backButton.SetActive(true);
		pages[index].SetActive(true);
	}
}
