/*
 * Switches the judge clothing preview between hidden and shown. When hidden, the toActivate
 * objects are off and the toDesactivate objects are on, and showing reverses both lists. The
 * button flips the state, ResetUI returns to hidden, and ShowJudgeClothUi only shows or hides this
 * whole control.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowJudgeClothToggle : MonoBehaviour
{
    [Header("Gameobjects to toggle")]
    [SerializeField] private List<GameObject> toActivate;
    [SerializeField] private List<GameObject> toDesactivate;
    
    [Header("Toggle")]
    [SerializeField] private Image toggleImage;
    [SerializeField] private Button toggleButton;
    [SerializeField] private Sprite showSprite;
    [SerializeField] private Sprite hideSprite;

    /// <summary>
    /// Starts hidden, matching the state that ResetUI restores.
    /// </summary>
    private bool _hide = true;

    private void Awake()
    {
        toggleButton.onClick.AddListener(ToggleJudgeCloth);
    }

    public void ShowJudgeClothUi(bool start)
    {
        gameObject.SetActive(start);
    }

    private void ToggleJudgeCloth()
    {
        _hide = !_hide;
        SetJudgeCloth(_hide);
    }

    public void ResetUI()
    {
        _hide = true;
        SetJudgeCloth(_hide);
    }
    
    private void SetJudgeCloth(bool hide)
    {
        toggleImage.sprite = hide ? hideSprite : showSprite;
        toActivate.ForEach(x => x.SetActive(!hide));
        toDesactivate.ForEach(x => x.SetActive(hide));
    }
}
