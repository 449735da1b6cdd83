using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On each entry grid: gives the grid the large or small cell size.
/// </summary>
public class PickerEntryGroup : MonoBehaviour
{
	public static bool isLarge;

	public Vector2 smallCellSize = new Vector2(160f, 120f);

	public Vector2 largeCellSize = new Vector2(320f, 240f);

	public static void RecalculateGroupLayouts(GameObject root)
	{
		foreach (PickerEntryGroup group in root.GetComponentsInChildren<PickerEntryGroup>(true))
		{
			group.GetComponent<GridLayoutGroup>().cellSize = isLarge ? group.largeCellSize : group.smallCellSize;
		}
	}
}
