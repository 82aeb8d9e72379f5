/*
 * Works as a singleton that loads a localized JSON list of tooltips once in Awake. Other code can
 * then show a tooltip by name through GameUI, or hide it. Tooltip is the shape of one JSON entry.
 */
using UnityEngine.Localization.Settings;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Localization.Tables;
using UnityEngine;

[System.Serializable]
public class Tooltip 
{
    public string Name;
    public string Content;
    public bool IsOverride;
}

public class ContextTutorial : MonoBehaviour
{
    private static ContextTutorial instance;
    private ToolTipsClass _tooltipsHolder;
    public static ContextTutorial Instance => instance;

    private void Awake()
    {
        instance = this;
        var assetDb = LocalizationSettings.AssetDatabase;
        var tooltipsAsset = assetDb.GetLocalizedAsset<TextAsset>((TableReference)"Tooltips", (TableEntryReference)"tooltips");
        // Parsed once, so the tooltip text follows the locale that is selected when Awake runs.
        _tooltipsHolder = JsonConvert.DeserializeObject<ToolTipsClass>(tooltipsAsset.text);
    }

    public void ShowToolTip(string tooltipName)
    {
        Tooltip _tooltip = FindToolTip(tooltipName);
        if (_tooltip == null) return;
        GameUI.instance.ShowToolTip(_tooltip);
    }

    public void HideToolTip()
    {
        GameUI.instance.HideToolTip();
    }

    private Tooltip FindToolTip(string tooltipName)
    {
        // Exact, case-sensitive match, and the first entry wins if names repeat. An unknown name
        // gives null, and ShowToolTip then does nothing.
        return _tooltipsHolder.tooltips.FirstOrDefault(x => x.Name == tooltipName);
    }
}
