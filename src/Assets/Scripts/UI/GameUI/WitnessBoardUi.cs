using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WitnessBoardUi : MonoBehaviour
{
    [SerializeField] private TMP_Text prosecutorWitnessName;
    [SerializeField] private Image prosecutorWitnessImage;
    [SerializeField] private TMP_Text defenseWitnessName;
    [SerializeField] private Image defenseWitnessImage;
    [SerializeField] private List<Sprite> witnessPictures;

    /// <summary>
    /// Only one side's slots are written; any role other than PROSECUTOR fills the defense slots.
    /// With no sprite named witnessRef, Find gives null and the image gets no sprite.
    /// </summary>
    public void Init(ERole role, string witnessName, string witnessRef)
    {
        bool prosecutor = role == ERole.PROSECUTOR;
        (prosecutor ? prosecutorWitnessName : defenseWitnessName).text = witnessName;
        (prosecutor ? prosecutorWitnessImage : defenseWitnessImage).sprite = witnessPictures.Find(x => x.name == witnessRef);
    }
}
