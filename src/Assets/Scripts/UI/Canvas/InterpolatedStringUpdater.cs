/*
 * Writes the player's name into the "playerName" variable of the "global" group of the
 * localization persistent variables. Localized strings that refer to that variable then show the
 * new name. The static instance is set in Start.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.SmartFormat.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

public class InterpolatedStringUpdater : MonoBehaviour
{
    public static InterpolatedStringUpdater instance;

    void Start()
    {
        instance = this;
    }

    public void SetPlayerName(string playerName)
    {
        var source = LocalizationSettings.StringDatabase.SmartFormatter.GetSourceExtension<PersistentVariablesSource>();
        var variable = source["global"]["playerName"] as StringVariable;
        // If the variable is missing or is not a StringVariable, nothing changes and the log
        // prints null.
        if (variable != null)
        {
            variable.Value = playerName;
        }
        Debug.Log(variable?.Value);
    }
}
