// Stands in for NGUI's widgets (UIWidget, UILabel, UISprite, UIFilledSprite, UITexture, UIFont): they keep their state; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public float alpha { get { return color.a; } set { color.a = value; } }

	/// <summary>Share of the size that lies left of and below the transform's origin.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int i = (int)pivot;
			return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
		}
	}

	/// <summary>The widget's rectangle, in the space of relativeParent.</summary>
	public Bounds CalculateBounds(Transform relativeParent)
	{
		Vector2 po = pivotOffset;
		float x0 = -po.x * width, y0 = -po.y * height;
		Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
		for (int i = 0; i < 4; i++)
		{
			Vector3 corner = transform.TransformPoint(new Vector3(x0 + (i % 2) * width, y0 + (i / 2) * height, 0f));
			if (relativeParent != null) corner = relativeParent.InverseTransformPoint(corner);
			min = Vector3.Min(min, corner);
			max = Vector3.Max(max, corner);
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	/// <summary>One unit per pixel: the scale goes back to 1 (keeping its sign).</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public UIFont bitmapFont;
	public int fontSize = 16;
	public FontStyle fontStyle;
	public int maxLineCount;
	public int spacingX;
	public int spacingY;
	public Vector2 effectDistance = Vector2.one;

	public void Update() { }
	public void UpdateNGUIText() { }
	public void ProcessText() { }
	public static void RefreshFonts() { }
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public float fillAmount = 1f;
}

public class UIFilledSprite : UISprite { }

public class UITexture : UIWidget
{
	public Material material;
	public Texture mainTexture;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>Fits the shown part of the material's texture inside the current size, keeping its aspect.</summary>
	public void ScaleToFit()
	{
		Texture tex = material != null ? material.mainTexture : mainTexture;
		if (tex == null || uvRect.width == 0f || uvRect.height == 0f) return;
		float w = tex.width * uvRect.width, h = tex.height * uvRect.height;
		float k = Mathf.Min(width / w, height / h);
		width = Mathf.RoundToInt(w * k);
		height = Mathf.RoundToInt(h * k);
	}
}

public class UIFont : MonoBehaviour { }
