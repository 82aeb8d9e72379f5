using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WitnessEvidenceUI : MonoBehaviour
{
    [SerializeField] private GameObject witnessCard;
    [SerializeField] private TMP_Text witnessNameText;
    [SerializeField] private Image witnessImage;
    [SerializeField] private List<Sprite> witnessPictures;
    [SerializeField] private Button callWitnessButton;

    private void Awake()
    {
        callWitnessButton.onClick.AddListener(AskWitness);
        // The button stays locked until EnableCallWitness(true) is called.
        callWitnessButton.interactable = false;
    }

    public void Init(ERole role, string witnessName, string witnessRef)
    {
        witnessNameText.text = witnessName;
        witnessImage.sprite = witnessPictures.Find(x => x.name == witnessRef);
        witnessCard.SetActive(true);
    }

    public void EnableCallWitness(bool enable)
    {
        callWitnessButton.interactable = enable;
    }

    private void AskWitness()
    {
        // Ignores the click while locked, so each enable lets AskWitness reach the attorney at
        // most once.
        if (!callWitnessButton.interactable)
            return;

        // One request per turn
        callWitnessButton.interactable = false;
        Player.LocalPlayer.PlayerAttorney.AskWitness();
    }
}
