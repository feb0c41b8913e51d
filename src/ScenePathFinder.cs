/*
 * Builds a slash-separated hierarchy path such as "/Root/Child/Leaf" by recursing up to the root.
 */
using UnityEngine;

public class ScenePathFinder
{
	public static string GetPath (Transform current) 
	{
		if(current.parent == null) {
			return "/"+current.name;
		}
		return GetPath(current.parent) + "/" + current.name;
	}
}
