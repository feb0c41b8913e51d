/*
 * Extends an NGUI table with helpers that list, sort and clear its child cells.
 */
using UnityEngine;
using System.Collections.Generic;
public class UITableExt: UITable
{
	public List<GameObject> GetCells()
    {
		List<GameObject> cellList= new List<GameObject>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (t)
            {
                // With hideInactive set, inactive children are left out; otherwise every child is
                // returned in hierarchy order.
                if (!hideInactive || NGUITools.GetActive(t.gameObject))
                {
                    cellList.Add(t.gameObject);
                }
            }
        }
		return cellList;
    }
    /// <summary>
    /// Culture-aware name comparison, so a name like Cell10 sorts before Cell2.
    /// </summary>
    public static int SortByName(GameObject a, GameObject b) { return string.Compare(a.name, b.name); }
    public List<GameObject> GetSortedCells()
    {
        List<GameObject> cellList = GetCells();
        cellList.Sort(SortByName);
        return cellList;
    }
    public void RemoveAllCells()
    {
        List<GameObject> cellObjects = new List<GameObject>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            cellObjects.Add(transform.GetChild(i).gameObject);
        }
        // Children are detached first because Destroy only takes effect later, so Reposition
        // already sees an empty table.
        transform.DetachChildren();
        foreach (GameObject obj in cellObjects)
        {
            Destroy(obj);
        }
        Reposition();
    }
}
