/*
 * Groups a list of health-percent bands with one fade duration setting; both start non-null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class BloodFXSettings
{
    public List<BloodFXRetractableSettings> bloodFXRangesData = new List<BloodFXRetractableSettings>();
    public BloodFXFadeDurationSettings bloodFXFadeDurationSettings = new BloodFXFadeDurationSettings();
}
