/*
 * Shows and hides a blood overlay group with NGUI alpha tweens, moving it vertically by a depth
 * factor. The serialized group is either the one group that is always shown or, when isPool is
 * set, a template that PopFromPool clones. ShowBloodParts retires the previous group, takes the
 * next one, randomizes its sprites, places it and fades it; HideBloodParts re-places and fades
 * that same group, which is kept in lastBloodPartMovableGroupUIController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BloodPartUIController : MonoBehaviour
{
    [SerializeField]
    protected BloodPartMovableGroupUIController movableGroupUIController;

    private float retractableMovableGroupPosition;

    [SerializeField]
    protected bool isPool;

    [SerializeField]
    protected float depthMovableGroupPosition = 100f;

    private Queue<BloodPartMovableGroupUIController> movableGroupTransformPool = new Queue<BloodPartMovableGroupUIController>();

    private BloodPartMovableGroupUIController lastBloodPartMovableGroupUIController;

    /// <summary>
    /// Leaves the template group at alpha 0 before anything is shown: the zero-length tween from 1
    /// to 0 is sampled at its end, so the value applies at once.
    /// </summary>
    void Awake()
    {
        UIMultiAlphaTween tween = UITweener.Begin<UIMultiAlphaTween>(movableGroupUIController.gameObject, 0f);

        tween.delay = 0;
        tween.from = 1f;
        tween.to = 0f;
        tween.style = UITweener.Style.Once;
        tween.method = UITweener.Method.EaseOut;
        tween.Sample(1f, false);
    }

    public void ShowBloodParts(float fadeDuration, float depthFactor, float alphaFactor)
    {
        // Retires the previous group first; in pool mode it is deactivated and queued, otherwise
        // nothing happens and the same group is reused.
        if(lastBloodPartMovableGroupUIController)
        {
            PushToPool(lastBloodPartMovableGroupUIController);
        }

        lastBloodPartMovableGroupUIController = PopFromPool();

        lastBloodPartMovableGroupUIController.SetupRandomSprites();

        // depthFactor is a percent: with depthMovableGroupPosition 100 and an offset of 0,
        // depthFactor 25 gives a slide of 0.75 and y = 75, while 100 puts the group at y = 0; x
        // and z are kept.
        float depthSlide = (100f - depthFactor) / 100f;
        lastBloodPartMovableGroupUIController.CachedTransform.localPosition = new Vector3(lastBloodPartMovableGroupUIController.CachedTransform.localPosition.x, 
                                                                                            (depthMovableGroupPosition - retractableMovableGroupPosition) * depthSlide,
                                                                                            lastBloodPartMovableGroupUIController.CachedTransform.localPosition.z);

        UIMultiAlphaTween tween = UITweener.Begin<UIMultiAlphaTween>(lastBloodPartMovableGroupUIController.gameObject, fadeDuration);

        tween.delay = 0;
        tween.from = 1f;
        tween.to = alphaFactor;
        tween.style = UITweener.Style.Once;
        tween.method = UITweener.Method.EaseOut;
        tween.onFinished = null;
        // Sampling at 0 applies the from value right away, so each show starts opaque and eases
        // out to alphaFactor over fadeDuration; clearing onFinished drops callbacks left on a
        // reused tween.
        tween.Sample(0f, false);
    }

    public void HideBloodParts(float depthFactor, float alphaFactor)
    {
        // Nothing to hide before the first ShowBloodParts call.
        if(lastBloodPartMovableGroupUIController == null)
        {
            return;
        }

        float depthSlide = (100f - depthFactor) / 100f;
        lastBloodPartMovableGroupUIController.CachedTransform.localPosition = new Vector3(lastBloodPartMovableGroupUIController.CachedTransform.localPosition.x, 
                                                                                          (depthMovableGroupPosition - retractableMovableGroupPosition) * depthSlide,
                                                                                          lastBloodPartMovableGroupUIController.CachedTransform.localPosition.z);

        UIMultiAlphaTween tween = UITweener.Begin<UIMultiAlphaTween>(lastBloodPartMovableGroupUIController.gameObject, 0.5f);

        tween.delay = 0;
        // Starts from the tween's alpha value rather than from 1, over a fixed half second.
        tween.from = tween.alpha;
        tween.to = alphaFactor;
        tween.style = UITweener.Style.Once;
        tween.method = UITweener.Method.EaseOut;
        tween.onFinished = null;
    }

    private void PushToPool(BloodPartMovableGroupUIController bloodPartMovableGroupUIController)
    {
        if(isPool)
        {
            NGUITools.SetActive(bloodPartMovableGroupUIController.gameObject, false);
            movableGroupTransformPool.Enqueue(bloodPartMovableGroupUIController);
        }
    }

    private BloodPartMovableGroupUIController PopFromPool()
    {
        BloodPartMovableGroupUIController bloodPartMovableGroupUIController = null;
        if(isPool)
        {
            // The first pooled call finds the queue empty and clones the template under the same
            // parent with its local position, rotation and scale; because ShowBloodParts queues
            // the previous group just before popping, later calls dequeue that same clone again.
            if(movableGroupTransformPool.Count == 0)
            {
                Transform bloodPartMovableGroupTransform = movableGroupUIController.transform;

                GameObject bloodPartMovableGroupGameObject = GameObject.Instantiate(bloodPartMovableGroupTransform.gameObject);
                Transform bloodPartMovableGroupGameObjectTransform = bloodPartMovableGroupGameObject.transform;
                bloodPartMovableGroupGameObjectTransform.parent = bloodPartMovableGroupTransform.parent;
                bloodPartMovableGroupGameObjectTransform.localPosition = bloodPartMovableGroupTransform.localPosition;
                bloodPartMovableGroupGameObjectTransform.localEulerAngles = bloodPartMovableGroupTransform.localEulerAngles;
                bloodPartMovableGroupGameObjectTransform.localScale = bloodPartMovableGroupTransform.localScale;

                bloodPartMovableGroupUIController = bloodPartMovableGroupGameObject.GetComponent<BloodPartMovableGroupUIController>();
            }
            else
            {
                bloodPartMovableGroupUIController = movableGroupTransformPool.Dequeue();
            }

            NGUITools.SetActive(bloodPartMovableGroupUIController.gameObject, true);
        }
        else
        {
            // Without pooling, the serialized group itself is returned every time.
            bloodPartMovableGroupUIController = movableGroupUIController;
        }

        return bloodPartMovableGroupUIController;
    }
}
