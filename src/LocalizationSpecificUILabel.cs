/*
 * Applies per-locale font and layout settings to the UILabel on the same GameObject. Setup picks
 * the entry for PlayerPrefsManager.CurrentLocale, or else the first RU entry. It copies that
 * entry's font, size, style, line count, spacing, dimensions and effect distance onto the label,
 * then makes the label rebuild its text. It runs once at Start, and on every Update in the editor
 * outside play mode, so inspector edits show at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class UILabelData
{
    public Locale locale = Locale.RU;
    public UIFont uiFont;
    public FontStyle fontStyle;
    public int fontSize = 12;
    public int maxLineCount;
    public int spacingX;
    public int spacingY;
    public int width;
    public int height;
    public float effectiveSpacingX;
    public float effectiveSpacingY;
}


[RequireComponent(typeof(UILabel))]
[ExecuteInEditMode]
public class LocalizationSpecificUILabel : MonoBehaviour
{
    protected UILabel TargetUILabel
    {
        get
        {
            // The implicit bool test is false once the cached component is destroyed, so the label
            // is fetched again in that case.
            targetUILabel = targetUILabel ? targetUILabel : GetComponent<UILabel>();
            return targetUILabel;
        }
    }

    public UILabelData CurrentLocalizationSpecificData
    {
        get
        {
            // The list is searched again on every read, so Setup searches it once per field it
            // copies.
            return GetLocalizationSpecificData();
        }
    }
    
    public void Setup()
    {
        if(CurrentLocalizationSpecificData != null)
        {
            TargetUILabel.bitmapFont = CurrentLocalizationSpecificData.uiFont;
            TargetUILabel.fontSize = CurrentLocalizationSpecificData.fontSize;
            TargetUILabel.fontStyle = CurrentLocalizationSpecificData.fontStyle;
            TargetUILabel.maxLineCount = CurrentLocalizationSpecificData.maxLineCount;
            TargetUILabel.spacingX = CurrentLocalizationSpecificData.spacingX;
            TargetUILabel.spacingY = CurrentLocalizationSpecificData.spacingY;
            TargetUILabel.width = CurrentLocalizationSpecificData.width;
            // A height of -1 keeps the label's current height.
            if(CurrentLocalizationSpecificData.height != -1)
            {
                TargetUILabel.height = CurrentLocalizationSpecificData.height;
            }
            TargetUILabel.effectDistance = new Vector2(CurrentLocalizationSpecificData.effectiveSpacingX, CurrentLocalizationSpecificData.effectiveSpacingY);

            // These calls run only after every field is set, so the label lays out its text once
            // with the final settings.
            TargetUILabel.Update();
            TargetUILabel.UpdateNGUIText();
            TargetUILabel.ProcessText();
        }
    }

    [SerializeField]
    protected List<UILabelData> localizationSpecificData = new List<UILabelData>();
    private UILabel targetUILabel;

    private void Start()
    {              
        Setup();
    }

    private void Update()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            Setup();
        }
    }

    private UILabelData GetLocalizationSpecificData()
    {
        UILabelData result = null;
        UILabelData defaultData = null;

        // If several entries match the current locale, the last one wins. For the fallback only
        // the first RU entry is kept, because defaultData is set once.
        foreach (UILabelData uiLabelData in localizationSpecificData)
        {
            if(PlayerPrefsManager.CurrentLocale == uiLabelData.locale)
            {
                result = uiLabelData;
            }
            else if(defaultData == null && uiLabelData.locale == Locale.RU)
            {
                defaultData = uiLabelData;
            }
        }

        if(result == null && defaultData != null)
        {
            result = defaultData;
        }

        // Returns null when nothing matches and there is no RU entry; Setup then leaves the label
        // unchanged.
        return result;
    }
}
