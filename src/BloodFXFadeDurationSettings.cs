/*
 * Serializable fade duration bounds paired with a damage range.
 */
using UnityEngine;
using System;

[Serializable]
public class BloodFXFadeDurationSettings
{
    public float minDuration = 1f;
    public float maxDuration = 3f;
    public int minDamage = 5;
    public int maxDamage = 25;
}
