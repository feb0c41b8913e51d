using UnityEngine;

/// <summary>
/// A number on a label that counts from the shown value to a new one over a given time. It runs on
/// real time, so it also counts while the game is paused.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UICounter : MonoBehaviour
{
	private UILabel mLabel;
	private int fromCount;
	private int toCount;
	private int shownCount;
	private float duration;
	private float elapsed;

	public UILabel cachedLabel
	{
		get
		{
			if (mLabel == null) mLabel = GetComponent<UILabel>();
			return mLabel;
		}
	}

	/// <summary>
	/// A duration of 0 shows the number at once.
	/// </summary>
	public void SetCount(int count, float duration_)
	{
		fromCount = shownCount;
		toCount = count;
		duration = duration_;
		elapsed = 0;
		if (duration <= 0)
		{
			ShowCount(toCount);
		}
	}

	void Update()
	{
		if (shownCount != toCount)
		{
			elapsed += Time.unscaledDeltaTime;
			float factor = Mathf.Clamp01(elapsed / duration);
			ShowCount(Mathf.RoundToInt(Mathf.Lerp(fromCount, toCount, factor)));
		}
	}

	private void ShowCount(int count)
	{
		shownCount = count;
		cachedLabel.text = count.ToString();
	}
}
