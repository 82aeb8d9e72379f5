using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MicrophoneDropdownOptions : MonoBehaviour
{
    [SerializeField] private CustomDropDown _dropDown;
    public void SetMicDropdownOptions()
    {
        _dropDown.ClearOptions();
        var _micProp = Microphone.devices;

        var options = new List<TMP_Dropdown.OptionData>();

        for (var i = 0; i < _micProp.Length; i++)
        {
            var option = new TMP_Dropdown.OptionData();
            option.text = _micProp[i];

            options.Add(option);
        }

        if (_micProp.Length == 0)
        {
            var option = new TMP_Dropdown.OptionData();
            option.text = "No device";
            options.Add(option);
        }

        _dropDown.AddOptions(options);

    }
}
