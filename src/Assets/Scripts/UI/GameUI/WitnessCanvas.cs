using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WitnessCanvas : MonoBehaviour
{
    private Canvas _canvas;

    [SerializeField] private TMP_Text witnessNameText;
    [SerializeField] private TMP_Text witnessForText;
    [SerializeField] private Image witnessImage;
    [SerializeField] private List<Sprite> witnessPictures;
    [SerializeField] private Color prosecutorColor;
    [SerializeField] private Color defenseColor;

    private void Awake()
    {
        // Needs a Canvas on this GameObject; showing and hiding toggle only that component.
        _canvas = GetComponent<Canvas>();
    }

    public void StartWitnessCanvas(bool start, ERole witnessCalled, WitnessGameData witnessGameData)
    {
        // Stopping or missing data just hides the canvas; texts and image keep whatever the last
        // call set.
        if (!start || witnessGameData == null)
        {
            _canvas.enabled = false;
            return;
        }

        bool prosecutor = witnessCalled == ERole.PROSECUTOR;
        witnessNameText.text = witnessGameData.witnessName;
        witnessForText.text = prosecutor ? "Witness for the prosecution" : "Witness for the defense";
        witnessForText.color = prosecutor ? prosecutorColor : defenseColor;
        // Sprites are matched by asset name; with no match Find gives null.
        witnessImage.sprite = witnessPictures.Find(x => x.name == witnessGameData.witness_ref);
        _canvas.enabled = true;
    }
}
