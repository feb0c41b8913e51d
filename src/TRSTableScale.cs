/*
 * Drives a transform's local position, scale and rotation from one 0–1 value by interpolating
 * between keyframes in tableScaleValues. The pose is applied either at once or animated after a
 * delay. In the editor, while not playing and while the object is active, Update reapplies the
 * serialized value every frame, so edits preview live. Context-menu commands build keyframes from
 * the children of parentGeneratedElementsTransform, create posed child copies of a model object
 * from existing keyframes, or copy another table's keyframes. Refresh, the animation step and the
 * global position and scale queries all use CalculateTrsValue, which sorts the list in place and
 * finds the pair of keys around the value.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TRSTableScale : MonoBehaviour
{
    /// <summary>
    /// Keyframes pairing a value key with translate, scale and rotate; their order in the list
    /// changes whenever a pose is evaluated.
    /// </summary>
    public List<TRSTableScaleValue> tableScaleValues = new List<TRSTableScaleValue>();
    public Transform parentGeneratedElementsTransform;
    public GameObject modelElementForGeneration;
    /// <summary>
    /// Source table for the Copy Data context command.
    /// </summary>
    public TRSTableScale otherTRSTable;

    /// <summary>
    /// When set, ReadAllParams reverses the pairing, so the lowest key takes the last child.
    /// </summary>
    public bool inverseReadParams;

    /// <summary>
    /// Transforms read from, or generated under, parentGeneratedElementsTransform, one per
    /// keyframe.
    /// </summary>
    private List<Transform> elementsForParameters = new List<Transform>();

    /// <summary>
    /// Set by Refresh for an animated change and read by AnimatedRefreshValue each frame until the
    /// target is reached.
    /// </summary>
    private bool isAnimate;
    private float animationDuration;
    private float animationOldValue;
    private float animationNewValue;

    [Range(0f, 1f), SerializeField]
    protected float value;

    void Update()
    {
        if (Application.isEditor && !Application.isPlaying && NGUITools.GetActive(gameObject))
        {
            Refresh(value);
        }
        if (isAnimate)
        {
            AnimatedRefreshValue();
        }
    }

    [ContextMenu("Copy Data from other TRSTable")]
    void CopyDataOtherTRSTable()
    {
        if (otherTRSTable != null)
        {
            // A new list means that sorting or clearing this table does not reorder or empty the
            // other table's list.
            tableScaleValues = new List<TRSTableScaleValue>(otherTRSTable.tableScaleValues);
        }
    }

    /// <summary>
    /// Without animation the pose is applied at once and any pending delayed start is cancelled.
    /// With animation, the current value and the target are stored and Update steps between them
    /// once the delay has passed.
    /// </summary>
    public void Refresh(float newValue, bool isAnimated = false, float delay = 0, float duration = 0)
    {
        // Cleared before either branch, so a running animation stops even when a new one is
        // requested.
        isAnimate = false;

        if (isAnimated == false)
        {
            animationOldValue = 0f;
            animationNewValue = 0f;
            animationDuration = 0f;

            // Drops a delayed start from an earlier animated call, so it cannot later animate away
            // from the value set here.
            CancelInvoke("StartRefreshAnimation");

            value = newValue;

            if ((tableScaleValues != null) && (tableScaleValues.Count > 0))
            {
                TRSTableScaleValue minTable, maxTable;

                float t = CalculateTrsValue(out minTable, out maxTable, value);

                // A channel whose two bracketing keys are equal is not written, so any value set
                // elsewhere on that channel is kept.
                if (minTable.translate != maxTable.translate)
                {
                    transform.localPosition = Vector3.Lerp(minTable.translate, maxTable.translate, t);
                }
                if (minTable.scale != maxTable.scale)
                {
                    transform.localScale = Vector3.Lerp(minTable.scale, maxTable.scale, t);
                }
                if (minTable.rotate != maxTable.rotate)
                {
                    transform.localEulerAngles = Vector3.Lerp(minTable.rotate, maxTable.rotate, t);
                }
            }
        }
        else
        {
            // The animation starts from the current value. Nothing moves until the delayed
            // StartRefreshAnimation sets isAnimate.
            animationOldValue = value;
            animationNewValue = newValue;
            animationDuration = duration;

            Invoke("StartRefreshAnimation", delay);
        }
    }

    private void StartRefreshAnimation()
    {
        isAnimate = true;
    }

    private void AnimatedRefreshValue()
    {
        // Each frame adds the total change × deltaTime / duration. For example, going from 0.2 to
        // 0.8 over 2 s with 0.02 s frames adds 0.006 per frame, about 100 frames in all. When the
        // two ends differ, a zero duration gives an infinite step, which the clamp turns into an
        // immediate jump.
        value += (animationNewValue - animationOldValue) * Time.deltaTime / animationDuration;

        // Clamping at the target makes the value land exactly on animationNewValue, which lets the
        // equality test below end the animation. Rising values stay within [0, target] and falling
        // values within [target, 1].
        value = animationNewValue > animationOldValue ? Mathf.Clamp(value, 0f, animationNewValue) : Mathf.Clamp(value, animationNewValue, 1f);

        if ((tableScaleValues != null) && (tableScaleValues.Count > 0))
        {
            TRSTableScaleValue minTable, maxTable;

            float t = CalculateTrsValue(out minTable, out maxTable, value);

            // Unlike Refresh, this step writes all three channels every frame.
            transform.localPosition = Vector3.Lerp(minTable.translate, maxTable.translate, t);
            transform.localScale = Vector3.Lerp(minTable.scale, maxTable.scale, t);
            transform.localEulerAngles = Vector3.Lerp(minTable.rotate, maxTable.rotate, t);
        }

        if (value == animationNewValue)
        {
            isAnimate = false;
        }
    }

    /// <summary>
    /// The parameter hides the field, so any value can be evaluated without moving the transform.
    /// The local translate is mapped through the parent, so a parent transform is required.
    /// </summary>
    public Vector3 GetGlobalPosition(float value)
    {
        if ((tableScaleValues != null) && (tableScaleValues.Count > 0))
        {
            TRSTableScaleValue minTable, maxTable;

            float t = CalculateTrsValue(out minTable, out maxTable, value);

            if (minTable.translate != maxTable.translate)
            {
                return transform.parent.TransformPoint(Vector3.Lerp(minTable.translate, maxTable.translate, t));
            }
            else
                return transform.parent.TransformPoint(minTable.translate);
        }

        // Both queries return a zero vector when there are no keyframes.
        return Vector3.zero;
    }

    public Vector3 GetGlobalScale(float value)
    {
        if ((tableScaleValues != null) && (tableScaleValues.Count > 0))
        {
            TRSTableScaleValue minTable, maxTable;

            float t = CalculateTrsValue(out minTable, out maxTable, value);

            // The world scale is found by multiplying the interpolated local scale, axis by axis,
            // by the parent's lossyScale.
            if (minTable.scale != maxTable.scale)
                return Vector3.Scale(transform.parent.lossyScale, Vector3.Lerp(minTable.scale, maxTable.scale, t));
            else
                return Vector3.Scale(transform.parent.lossyScale, minTable.scale);
        }

        return Vector3.zero;
    }

    /// <summary>
    /// After sorting, min starts at the first key and max at the last. Keys below the value move
    /// min up, the first key at or above the value becomes max, and the next key ends the loop.
    /// With keys 0, 0.5 and 1: a value of 0.7 gives min 0.5, max 1 and t 0.4, while 0.3 gives min
    /// 0, max 0.5 and t 0.6. InverseLerp clamps values outside the range to 0 or 1. With a single
    /// key, min and max are the same entry and its pose is used.
    /// </summary>
    private float CalculateTrsValue(out TRSTableScaleValue min, out TRSTableScaleValue max, float value)
    {
        // Sorts the serialized list itself, ascending by value, on every call.
        tableScaleValues.Sort(delegate(TRSTableScaleValue x, TRSTableScaleValue y) { return x.value < y.value ? -1 : 1; });

        min = tableScaleValues[0];
        max = tableScaleValues[tableScaleValues.Count - 1];

        foreach (TRSTableScaleValue tableValue in tableScaleValues)
        {
            if (tableValue.value >= max.value)
            {
                break;
            }

            if (tableValue.value < value && tableValue.value > min.value)
            {
                min = tableValue;
            }
            else if (tableValue.value >= value)
            {
                max = tableValue;
            }
        }

        return Mathf.InverseLerp(min.value, max.value, value);
    }

    private void InitValues()
    {
        // Throws away the existing keyframes and their poses; the new entries hold default poses
        // until ReadAllParams fills them.
        tableScaleValues.Clear();

        if (elementsForParameters.Count > 0)
        {
            // Keys are spaced evenly from 0 to 1. Five elements give 0, 0.25, 0.5, 0.75 and 1; one
            // gives 0.
            float oneTableValue = elementsForParameters.Count > 1 ? 1f / (elementsForParameters.Count - 1) : 0f;

            for (int i = 0; i < elementsForParameters.Count; i++)
            {
                TRSTableScaleValue tableScaleValue = new TRSTableScaleValue();
                tableScaleValue.value = oneTableValue * i;
                tableScaleValues.Add(tableScaleValue);
            }
        }
    }

    [ContextMenu("Read all params")]
    void ReadAllParams()
    {
        // The steps must run in this order: collect the children, rebuild evenly spaced keys, then
        // copy each child's local pose into its key.
        GetElementsForParameters();

        InitValues();

        for (int i = 0; (i < tableScaleValues.Count) && (i < elementsForParameters.Count); i++)
        {
            // For example, with three children and the flag set, key 0 reads child 2 and key 2
            // reads child 0.
            int indexElement = inverseReadParams ? elementsForParameters.Count - i - 1 : i;

            TRSTableScaleValue trsValue = tableScaleValues[i];

            trsValue.translate = elementsForParameters[indexElement].localPosition;
            trsValue.scale = elementsForParameters[indexElement].localScale;
            trsValue.rotate = elementsForParameters[indexElement].localEulerAngles;

            tableScaleValues[i] = trsValue;
        }
    }

    [ContextMenu("Generate elements")]
    void GenerateElements()
    {
        // The model object itself becomes element 0, reparented and posed from the first keyframe;
        // every later keyframe gets a fresh clone. Children already under the parent are left in
        // place.
        if (parentGeneratedElementsTransform != null)
        {
            elementsForParameters.Clear();

            var elementIndex = 0;
            tableScaleValues.ForEach(trsTableScaleValue =>
                {
                    if (elementIndex == 0)
                    {
                        modelElementForGeneration.transform.parent = parentGeneratedElementsTransform;
                        modelElementForGeneration.transform.localPosition = trsTableScaleValue.translate;
                        modelElementForGeneration.transform.localScale = trsTableScaleValue.scale;
                        modelElementForGeneration.transform.localRotation = Quaternion.Euler(trsTableScaleValue.rotate);

                        elementsForParameters.Add(modelElementForGeneration.transform);
                    }
                    else
                    {
                        GameObject clone = GameObject.Instantiate(modelElementForGeneration);
                        clone.transform.parent = parentGeneratedElementsTransform;
                        clone.transform.localPosition = trsTableScaleValue.translate;
                        clone.transform.localScale = trsTableScaleValue.scale;
                        clone.transform.localRotation = Quaternion.Euler(trsTableScaleValue.rotate);

                        elementsForParameters.Add(clone.transform);
                    }

                    elementIndex ++;
                });
        }
        else
        {
            Debug.LogError("TRSTableScale: It must specify parentGeneratedElementsTransform!");
        }
    }

    void GetElementsForParameters()
    {
        if (parentGeneratedElementsTransform != null)
        {
            elementsForParameters.Clear();

            // Enumerating a Transform yields its direct children in hierarchy order, and that
            // order sets which key each child fills.
            foreach (Transform t in parentGeneratedElementsTransform)
            {
                elementsForParameters.Add(t);
            }

            Debug.Log("TRSTableScale: elementsForParameters.Count = " + elementsForParameters.Count);
        }
        else
        {
            Debug.LogError("TRSTableScale: It must specify parentGeneratedElementsTransform!");
        }
    }
}
