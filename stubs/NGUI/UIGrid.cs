// Stands in for NGUI's UIGrid and UITable: Reposition lays the children out in cells or rows.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public Comparison<Transform> onCustomSort;

	protected void Start() { Reposition(); }

	/// <summary>The children the grid lays out (active ones only when hideInactive), in layout order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in transform)
			if (!hideInactive || NGUITools.GetActive(child.gameObject)) list.Add(child);
		switch (sorting)
		{
			case Sorting.Alphabetic: list.Sort((a, b) => string.Compare(a.name, b.name)); break;
			case Sorting.Horizontal: list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x)); break;
			case Sorting.Vertical: list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y)); break;
			case Sorting.Custom: if (onCustomSort != null) list.Sort(onCustomSort); break;
		}
		return list;
	}

	/// <summary>Cell i goes to column i % maxPerLine and row i / maxPerLine (lines run down or right), cellWidth by cellHeight each.</summary>
	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			int x = arrangement == Arrangement.Horizontal ? along : across;
			int y = arrangement == Arrangement.Horizontal ? across : along;
			list[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, list[i].localPosition.z);
		}
	}
}

public class UITable : MonoBehaviour
{
	public bool hideInactive = true;

	/// <summary>Stacks the children downward by name, each as tall as its widgets' bounds, left edges at 0.</summary>
	public virtual void Reposition()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in transform)
			if (!hideInactive || NGUITools.GetActive(child.gameObject)) list.Add(child);
		list.Sort((a, b) => string.Compare(a.name, b.name));
		float y = 0f;
		foreach (Transform child in list)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(child, !hideInactive);
			Vector3 s = child.localScale;
			child.localPosition = new Vector3(-b.min.x * s.x, y - b.max.y * s.y, child.localPosition.z);
			y -= b.size.y * s.y;
		}
	}
}
