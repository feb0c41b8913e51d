// Stands in for NGUI's NGUITools and NGUIMath: activation, children, layers, widget bounds and spring easing.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool active)
	{
		if (go != null) go.SetActive(active);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>A new child object holding a T, on the parent's layer with an identity local transform.</summary>
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		return Attach(parent, new GameObject(typeof(T).Name)).AddComponent<T>();
	}

	/// <summary>A copy of the prefab as a child, on the parent's layer with an identity local transform.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return Attach(parent, (GameObject)Object.Instantiate(prefab));
	}

	static GameObject Attach(GameObject parent, GameObject go)
	{
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	/// <summary>Destroys at the end of the frame; a GameObject leaves its parent at once.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyChildren(Transform t)
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in t) children.Add(child.gameObject);
		foreach (GameObject child in children) Destroy(child);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
	}
}

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans, false);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
	{
		return CalculateRelativeWidgetBounds(trans, trans, considerInactive);
	}

	/// <summary>The rectangles of the content's widgets (and its children's) in relativeTo's space; empty at the origin when there are none.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive = false, bool considerChildren = true)
	{
		UIWidget[] widgets = considerChildren ? content.GetComponentsInChildren<UIWidget>(considerInactive) : content.GetComponents<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (!considerInactive && !w.enabled) continue;
			Bounds b = w.CalculateBounds(relativeTo);
			min = any ? Vector3.Min(min, b.min) : b.min;
			max = any ? Vector3.Max(max, b.max) : b.max;
			any = true;
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	/// <summary>Moves from toward to, closing the gap faster with more strength, independent of the frame rate.</summary>
	public static float SpringLerp(float from, float to, float strength, float deltaTime)
	{
		return Mathf.Lerp(from, to, 1f - Mathf.Exp(-strength * deltaTime));
	}
}
