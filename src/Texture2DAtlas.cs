using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Images packed into one texture: the material that draws it and each image's uv rect by name.
/// </summary>
public class Texture2DAtlas
{
	private Material atlasMaterial;
	private Dictionary<string, Rect> rects;

	public Texture2DAtlas(Material atlasMaterial, Dictionary<string, Rect> rects)
	{
		this.atlasMaterial = atlasMaterial;
		this.rects = rects;
	}

	public Material AtlasMaterial
	{
		get { return atlasMaterial; }
	}

	/// <summary>
	/// An unknown name gives an empty rect.
	/// </summary>
	public Rect GetRect(string imageName)
	{
		Rect rect;
		rects.TryGetValue(imageName, out rect);
		return rect;
	}
}
