using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// A grid whose cells can be listed, added as copies of a prefab and removed.
/// </summary>
public class UIGridExt : UIGrid
{
	/// <summary>
	/// The cells in child order; inactive ones only when the grid does not hide them.
	/// </summary>
	public List<Transform> GetCellsTransform()
	{
		List<Transform> cellList = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || NGUITools.GetActive(t.gameObject))
			{
				cellList.Add(t);
			}
		}
		return cellList;
	}
	public List<GameObject> GetSortedCells()
	{
		List<GameObject> cellList = GetCellsTransform().ConvertAll(t => t.gameObject);
		cellList.Sort(UITableExt.SortByName);
		return cellList;
	}
	public GameObject AddCell(GameObject prefab, bool reposition)
	{
		GameObject cell = NGUITools.AddChild(gameObject, prefab);
		if (reposition)
		{
			Reposition();
		}
		return cell;
	}
	public void RemoveCell(GameObject cell)
	{
		// Detached first: Destroy waits until the frame ends, and the cell must not be listed or
		// laid out until then.
		cell.transform.parent = null;
		Destroy(cell);
		Reposition();
	}
}
