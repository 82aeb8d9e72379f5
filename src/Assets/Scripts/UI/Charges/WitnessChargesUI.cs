using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class WitnessChargesUI : MonoBehaviour
{
    [Header("Charges Pop Up Witness")]
    [SerializeField] private GameObject prosecutorWitnessHolder;
    [SerializeField] private TMP_Text prosecutorWitnessName;
    [SerializeField] private GameObject defenseWitnessHolder;
    [SerializeField] private TMP_Text defenseWitnessName;
    [SerializeField] private float revealTime = 0.5f;

    public void Init(ERole role, string witnessName, string witnessRef)
    {
        (role == ERole.PROSECUTOR ? prosecutorWitnessName : defenseWitnessName).text = witnessName;
    }

    public void StartWitnessCharges()
    {
        StartCoroutine(StartWitnessChargesCo());
    }

    private IEnumerator StartWitnessChargesCo()
    {
        // The prosecutor's witness pops in first, and the defense's follows after revealTime. With
        // the 0.5 default, this takes 1 s in total.
        foreach (GameObject holder in new[] { prosecutorWitnessHolder, defenseWitnessHolder })
        {
            holder.transform.localScale = Vector3.zero;
            holder.SetActive(true);
            holder.transform.DOScale(1, revealTime);
            yield return new WaitForSeconds(revealTime);
        }
    }
}
