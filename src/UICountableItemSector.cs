/*
 * Drives a filled sector widget toward a target fill value and z-rotation, either at once or
 * through a coroutine. SetValue clamps the value, stops any running animation, stores the targets
 * and per-second rates, then either applies the pose immediately or starts valueAnimation after a
 * delay. Each step, the fill amount, the sprite turn, the opposite separator turn and this
 * transform's rotation are recomputed from the current value and rotation. The coroutine snaps to
 * the targets once both have been passed, then raises onAnimationFinished.
 */
using System.Collections;
using UnityEngine;

public class UICountableItemSector : IgnoreTimeScale
{
    public UILabel countLabel;
    public UITexture iconTexture;
    public Transform boxCollider;
    public Transform separator;
    public UISprite dropletsSprite;
    public UIFilledSprite mSprite;

    public OnAnimationFinished onAnimationFinished = null;
    
    protected float minValue = 0f;
    protected float currentValue = 0f;
    protected float targetValue = 0f;
    protected float currentRotation = 0f;
    protected float targetRotation = 0f;
    protected float maxValue = 1f;
    
    protected float valuePerSec = 10f;
    protected float rotatePerSec = 10f;
     
    protected bool mAnimated = false;
    
    public delegate void OnAnimationFinished ();

    public float TargetValue
    {
        get { return targetValue; }
    }

    public float TargetRotation
    {
        get { return targetRotation; }
    }
    
    public bool IsAnimated 
    {
        get { return mAnimated; }
    }
    
    public void SetValue (float newValue, float duration = 0.5f, float delay = 0.0f, float zRotation = 0) 
    {
        if (mSprite) 
        {
            // Clamping keeps fillAmount in range; with the default 0..1 range, 1.4 becomes 1.
            newValue = Mathf.Clamp (newValue, minValue, maxValue);
            
            // Stopping by name cancels only coroutines started by name, as the one below is, so
            // currentValue stays where the old animation left it and the new rate starts from
            // there.
            StopCoroutine("valueAnimation");
            
            targetValue = newValue;
            targetRotation = zRotation;
            
            if (duration <= 0.0f) 
            {
                mAnimated = false;
                currentValue = newValue;
                currentRotation = zRotation;

                mSprite.fillAmount = Mathf.Abs(currentValue - minValue) / Mathf.Abs (maxValue - minValue);

                // A value of 0.5 turns the sprite by 90 degrees and the separator by -90.
                mSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, currentValue * 180));
                separator.localRotation = Quaternion.Euler(new Vector3(0, 0, -currentValue * 180));
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, currentRotation));
            }
            else 
            {
                // The rates cover the whole duration from the current state, with the delay not
                // counted; for example, current 0.2, target 0.8 and duration 0.5 give 1.2 per
                // second.
                valuePerSec = (targetValue - currentValue) / duration;
                rotatePerSec = (targetRotation - currentRotation) / duration;
                
                mAnimated = true;
                StartCoroutine("valueAnimation", delay);
            }
        }
    }
    
    protected IEnumerator valueAnimation(float delay) 
    {
        // First, wait for an initial delay
        yield return new WaitForSeconds(delay);
      
        // This is to initialize the time delta correctly
        UpdateRealTimeDelta();
        
        bool completed = false;
        do 
        {
            float realTimeDeltaTime = UpdateRealTimeDelta();
            currentValue += valuePerSec * realTimeDeltaTime;
            currentRotation += rotatePerSec * realTimeDeltaTime;
            
            // Done once both the value and the turn have reached their targets; a zero rate has
            // reached its target from the first step.
            if (((valuePerSec < 0.0f && currentValue < targetValue) || (valuePerSec >= 0.0f && currentValue >= targetValue))
                && ((rotatePerSec < 0.0f && currentRotation < targetRotation) || (rotatePerSec >= 0.0f && currentRotation >= targetRotation))) 
            {
                // Overshoot from the last step is discarded, so the final pose equals the targets
                // exactly.
                currentValue = targetValue;
                currentRotation = targetRotation;
                completed = true;
            }
            
            mSprite.fillAmount = Mathf.Abs(currentValue - minValue) / Mathf.Abs (maxValue - minValue);
            
            mSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, currentValue * 180));
            separator.localRotation = Quaternion.Euler(new Vector3(0, 0, -currentValue * 180));
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, currentRotation));
           
            // The loop yields only while unfinished, so the final pose and the callback land in
            // the same frame.
            if (!completed) { yield return null; }
        } while (!completed);
        
        // The flag is cleared before the callback, so a callback that calls SetValue again leaves
        // it correctly true.
        mAnimated = false;
        
        if (onAnimationFinished != null) { onAnimationFinished(); }
    }
}
