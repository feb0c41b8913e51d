/*
 * Lays out a row of child elements along a direction, with one selected element drawn larger,
 * given the lowest z and set apart by wider gaps. Setup replaces the children and keys them by
 * list index into the elements dictionary. Reposition, ProcessClick and MoveWave all read that
 * dictionary together with selectedElementIndex. Clicks move the selection one step, bouncing at
 * either end, and adjust position, z and scale in place, while LetWaves repeats such steps on a
 * timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(BoxCollider))]
public class UIDeckController : MonoBehaviour
{
	public float maxSize = 110;
	public float maxDistanceBetweenCells = 11;
	public float maxElementSize = 1;
	public float minElementSize = 0.8f;
	float smallDistance;
	float bigDistance;
	public Vector3 direction = Vector3.right;

	Dictionary<int, GameObject> elements = new Dictionary<int, GameObject> ();

	/// <summary>
	/// This is the step added to the selected index per click, either +1 or -1, and it flips only
	/// when the selection sits at an end.
	/// </summary>
	int selectDiraction = 1;

	int selectedElementIndex;

	public int zIndexOffset = 1;

	float defaultZIndex;

	public delegate void OnElementShow (GameObject elementGameObject);
	/// <summary>
	/// It is called with each element when Reposition lays out without animation, and with the
	/// selected element after each click step.
	/// </summary>
	public OnElementShow onElementShowDelegates;

	void Update ()
	{
		// With ExecuteInEditMode this runs while editing, so the layout follows the current
		// children every frame, keyed by child order.
		if (Application.isEditor && !Application.isPlaying) {
			for (int i = 0; i < transform.childCount; i++) {
				elements[i] = transform.GetChild(i).gameObject;
			}
			Reposition (isAnimate: false);
		}
	}

	public void Setup (List<GameObject> elements, float defaultZIndex = 0)
	{
		this.defaultZIndex = defaultZIndex;
		selectedElementIndex = 0;
		// Every current child is destroyed immediately, including any of the new elements already
		// parented here, before the list is added.
		RemoveAllElements ();
		AddElements (elements);
		Reposition (isAnimate: false);
	}

	void RemoveAllElements ()
	{
		elements.Clear ();
		while (transform.childCount > 0)
		{
			DestroyImmediate (transform.GetChild(0).gameObject);
		}
	}

	void AddElements (List<GameObject> elements)
	{
		for (int i = 0; i < elements.Count; i++) {
			elements [i].transform.parent = transform;
			elements [i].transform.localRotation = Quaternion.Euler (Vector3.zero);
			elements [i].transform.localScale = Vector3.one;
			NGUITools.SetActive (elements [i], true);
			// The keys are list positions 0..Count-1, which Reposition and ProcessClick rely on
			// for neighbour and end checks.
			this.elements [i] = elements [i];
		}
	}
	
	public void Reposition (bool isAnimate = false, float duration = 0.15f)
	{
		if (this.elements != null && this.elements.Count > 0) {
			// The width comes from element 0's bounds measured in parent space, and big = small ×
			// max/min; a measured 10 with min 0.8 and max 1 gives small 8 and big 10.
			float smallWidth = minElementSize * NGUIMath.CalculateRelativeWidgetBounds (elements [0].transform.parent, elements [0].transform, considerInactive: true, considerChildren: true).size.x;
			float bigWidth = maxElementSize * smallWidth / minElementSize;
			// With maxSize 110 and 5 elements, (110 − 2·2)/5 = 21.2 is clamped to 11, making
			// bigDistance 12; too many elements clamp the gap to 0.
			smallDistance = Mathf.Clamp (
				(maxSize - (bigWidth - smallWidth) * 2) / elements.Count,
				0,
				maxDistanceBetweenCells);
			bigDistance = smallDistance + (bigWidth - smallWidth) * 0.5f;
			Vector3 center = Vector3.zero;
			float nextCellDistance = 0;
			for (int j = 0; j < elements.Count; j++) {
				GameObject cell = elements [j];
				Vector3 newScale = j == selectedElementIndex ? Vector3.one * maxElementSize : Vector3.one * minElementSize;
				if (!isAnimate) {
					cell.transform.localScale = newScale;
					if (onElementShowDelegates != null)
					{
						onElementShowDelegates (cell);
					}
				} else {
					// In animated mode only elements whose scale differs get a tween, and the show
					// delegate is not called.
					if (cell.transform.localScale != newScale) {
						TweenScale ts = TweenScale.Begin (cell, duration);
						ts.from = cell.transform.localScale;
						ts.to = newScale;
						ts.delay = 0;
						ts.style = UITweener.Style.Once;
						ts.method = UITweener.Method.EaseIn;
						ts.onFinished = null;
					}
				}
				
				center += direction * nextCellDistance;
				cell.transform.localPosition = center;

				// The selected element gets −Count·offset, earlier ones −j·offset and later ones
				// (j−Count)·offset, each plus defaultZIndex; with 5 elements, selection 2 and
				// offset 1 this gives 0, −1, −5, −2, −1.
				cell.transform.localPosition = new Vector3 (cell.transform.localPosition.x,
				                                            cell.transform.localPosition.y,
				                                            selectedElementIndex > j ? (-j * zIndexOffset) + defaultZIndex :
				                                            	selectedElementIndex == j ? -elements.Count * zIndexOffset + defaultZIndex :
				                                            	(j - elements.Count) * zIndexOffset + defaultZIndex);
				
				// The gaps into and out of the selected element are bigDistance; with selection 0
				// and the numbers above, the positions are 0, 12, 23, 34 and 45.
				nextCellDistance = j == selectedElementIndex || (j+1) == selectedElementIndex ? bigDistance : smallDistance;
			}
		}
	}
	
	public void OnClick ()
	{
		// OnClick is the NGUI message sent to objects with a collider, which the RequireComponent
		// attribute guarantees.
		AudioManager.PlaySfxClip (AudioManager.ui_button_click, true); 
		ProcessClick ();
	}

	protected void ProcessClick ()
	{
		if (elements.Count > 1) {
			int previousSelectedIndex = selectedElementIndex;
			float previousSelectDirection = selectDiraction;
			// The direction changes only at the ends, so 3 elements step 0→1→2→1→0→1.
			if (selectedElementIndex == 0)
			{
				selectDiraction = 1;
			}
			else if (selectedElementIndex == elements.Count - 1)
			{
				selectDiraction = -1;
			}
		
			// This gives the old selection the z that Reposition uses for its side: after the new
			// selection when moving back, before it when moving forward.
			elements[previousSelectedIndex].transform.localPosition = new Vector3 (elements[previousSelectedIndex].transform.localPosition.x,
			                                                                       elements[previousSelectedIndex].transform.localPosition.y,
			                                            						   selectDiraction < 0 ? (previousSelectedIndex - elements.Count) * zIndexOffset + defaultZIndex : -previousSelectedIndex * zIndexOffset + defaultZIndex);
				
			selectedElementIndex += selectDiraction;
			elements [selectedElementIndex].transform.localPosition = new Vector3 (elements [selectedElementIndex].transform.localPosition.x,
				                                                                   elements [selectedElementIndex].transform.localPosition.y,
				                                                                   -elements.Count * zIndexOffset + defaultZIndex);

			// small margin for selected element
			if (selectedElementIndex != elements.Count - 1 && selectedElementIndex != 0) {
				// Whenever the shifted index is interior, both margins equal half the gap
				// difference against the travel direction, because the direction only changes at
				// ends. They are added to the current positions, so they accumulate over clicks
				// until Reposition lays the row out again.
				float selectedMargin = (bigDistance - smallDistance) * selectDiraction * 0.5f;
				elements[selectedElementIndex].transform.localPosition = new Vector3 (elements[selectedElementIndex].transform.localPosition.x - direction.x * selectedMargin,
				                                                                      elements[selectedElementIndex].transform.localPosition.y - direction.y * selectedMargin,
				                                                                      elements[selectedElementIndex].transform.localPosition.z);
			}

			// big margin for previous selected element
			if (previousSelectedIndex != elements.Count - 1 && previousSelectedIndex != 0) {
				float prevoiusMargin = (bigDistance - smallDistance) * previousSelectDirection * 0.5f;
				elements[previousSelectedIndex].transform.localPosition = new Vector3 (elements[previousSelectedIndex].transform.localPosition.x - direction.x * prevoiusMargin,
				                                                                       elements[previousSelectedIndex].transform.localPosition.y - direction.y * prevoiusMargin,
				                                                                       elements[previousSelectedIndex].transform.localPosition.z);
			}
			
			// The tweens start from the fixed max and min scales, not from the current scale.
			TweenScale ts = TweenScale.Begin (elements [previousSelectedIndex], 0.15f);
			ts.delay = 0;
			ts.from = Vector3.one * maxElementSize;
			ts.to = Vector3.one * minElementSize;
			ts.style = UITweener.Style.Once;
			ts.method = UITweener.Method.EaseIn;
			ts.onFinished = null;
			
			ts = TweenScale.Begin (elements [selectedElementIndex], 0.15f);
			ts.delay = 0;
			ts.from = Vector3.one * minElementSize;
			ts.to = Vector3.one * maxElementSize;
			ts.style = UITweener.Style.Once;
			ts.method = UITweener.Method.EaseIn;
			ts.onFinished = null;
		}
		if (onElementShowDelegates != null)
		{
			onElementShowDelegates (elements [selectedElementIndex]);
		}
	}

	public void Show (bool animated, float appearDuration = 0.75f)
	{
		NGUITools.SetActive (gameObject, active: true);
		if (animated)
		{
			UIMultiAlphaTween tween = UIMultiAlphaTween.Begin (gameObject, appearDuration);
			tween.from = 0;
			tween.to = 1;
			tween.method = UITweener.Method.EaseInOut;
			tween.style = UITweener.Style.Once;
			// Clearing drops a deactivation that an earlier Hide queued on this same tween
			// component.
			tween.onFinished.Clear ();
			tween.delay = 0;
			
			// Sampling factor 0 applies the starting alpha now, so the deck does not show at full
			// opacity before the first tween update.
			tween.Sample (0, isFinished: false);
		}
	}
	
	public void Hide (bool animated, float appearDuration = 0.75f)
	{
		if (animated)
		{
			UIMultiAlphaTween tween = UIMultiAlphaTween.Begin (gameObject, appearDuration);
			tween.from = tween.alpha;
			tween.to = 0;
			tween.method = UITweener.Method.EaseInOut;
			tween.style = UITweener.Style.Once;
			// Set replaces any existing finish handlers, and the object is deactivated only when
			// the fade ends.
			EventDelegate.Set (tween.onFinished, delegate () {
				NGUITools.SetActive (gameObject, active: false);
			});
			tween.delay = 0;
		}
		else
		{
			NGUITools.SetActive (gameObject, active: false);
		}
	}

	public void LetWaves (float speed, float delay)
	{
		// Speed is the repeat interval in seconds, so a larger value gives a slower wave.
		InvokeRepeating ("MoveWave", delay, speed);
	}

	public void MoveWave ()
	{
		// With 4 elements the wave runs 0→3, then 3→2, 2→1 and 1→0, and then cancels itself;
		// because the steps go through ProcessClick, no click sound plays.
		if (selectedElementIndex == 0)
		{
			selectedElementIndex = elements.Count - 1;
			Reposition (true);
		}
		else
		{
			ProcessClick ();
			if (selectedElementIndex == 0)
			{
				CancelInvoke ("MoveWave");
			}
		}
	}
}
