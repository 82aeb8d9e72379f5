/*
 * Fills a dropdown with the device names Unity reports in Microphone.devices, one option per
 * device in the order given. With no devices it adds a single "No device" entry, so the list is
 * never empty.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MicrophoneDropdownOptions : MonoBehaviour
{
    [SerializeField] private CustomDropDown _dropDown;
    public void SetMicDropdownOptions()
    {
        // Cleared first so repeated calls replace the list instead of appending to it.
        _dropDown.ClearOptions();
        var devices = Microphone.devices;

        var options = new List<TMP_Dropdown.OptionData>();

        for (var i = 0; i < devices.Length; i++)
        {
            var option = new TMP_Dropdown.OptionData();
            option.text = devices[i];

            options.Add(option);
        }

        if (devices.Length == 0)
        {
            var option = new TMP_Dropdown.OptionData();
            option.text = "No device";
            options.Add(option);
        }

        _dropDown.AddOptions(options);

    }
}
