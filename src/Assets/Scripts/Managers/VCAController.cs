using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public class VCAController : MonoBehaviour
{
    [SerializeField] private string vcaName;
    [SerializeField] private Slider slider;

    private void Awake()
    {
        slider.onValueChanged.AddListener(SetVCA);
    }

    public string GetName()
    {
        return vcaName;
    }

    /// <summary>
    /// vcaName must be the VCA's name in the FMOD project without the "vca:/" prefix.
    /// </summary>
    public void SetVCA(float volume)
    {
        RuntimeManager.GetVCA("vca:/" + vcaName).setVolume(volume);
    }

    public void SetSliders(float volume)
    {
        // Assigning value fires onValueChanged only when the value changes; the explicit call
        // below applies the volume either way.
        slider.value = volume;
        SetVCA(volume);
    }

    public void SaveVolume()
    {
        SaveService.Client.Save(vcaName, slider.value);
    }
}
