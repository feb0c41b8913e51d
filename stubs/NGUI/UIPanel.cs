// Stands in for NGUI's UIPanel, UIDrawCall.Clipping, UIScrollView, UIRoot and UIAnchor: clipping and layout state, nothing drawn.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : MonoBehaviour
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	/// <summary>Centre (x, y) and size (z, w) of the clipped area.</summary>
	public Vector4 clipRange;
	public Vector2 clipOffset;
}

public class UIScrollView : MonoBehaviour
{
	public Vector3 currentMomentum = Vector3.zero;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	/// <summary>Scrolls back to the start: the content moves back by the clip offset, which returns to zero.</summary>
	public void ResetPosition()
	{
		currentMomentum = Vector3.zero;
		UIPanel p = panel;
		if (p == null) return;
		transform.localPosition += (Vector3)p.clipOffset;
		p.clipOffset = Vector2.zero;
	}
}

public class UIRoot : MonoBehaviour
{
	/// <summary>The screen height in interface units; 0 keeps one unit per pixel.</summary>
	public int manualHeight;

	public float pixelSizeAdjustment { get { return manualHeight > 0 ? (float)manualHeight / Screen.height : 1f; } }
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	/// <summary>Offset as a share of the screen size.</summary>
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;

	Transform mT;
	protected Transform mTrans { get { if (mT == null) mT = transform; return mT; } }

	/// <summary>Puts the object at its side of the screen (in interface units around the root's centre), plus the offsets.</summary>
	public virtual void Update()
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		float k = root != null ? root.pixelSizeAdjustment : 1f;
		float w = Screen.width * k, h = Screen.height * k;
		float sx = side == Side.Center || side == Side.Top || side == Side.Bottom ? 0f : (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? -0.5f : 0.5f);
		float sy = side == Side.Center || side == Side.Left || side == Side.Right ? 0f : (side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 0.5f : -0.5f);
		mTrans.localPosition = new Vector3(w * (sx + relativeOffset.x) + pixelOffset.x, h * (sy + relativeOffset.y) + pixelOffset.y, mTrans.localPosition.z);
		if (runOnlyOnce && Application.isPlaying) enabled = false;
	}
}
