/*
 * Inspector-edited health percent band and group factor, each limited to 0–100.
 */
using UnityEngine;
using System;

[Serializable]
public class BloodFXRetractableSettings
{
    [Range(0, 100)]
    public int minHealthPercents = 0;
    [Range(0, 100)]
    public int maxHealthPercents = 100;
    [Range(0, 100)]
    public int retractableMovableGroupFactor;
}
