/*
 * Fills the role roster of the charges pop-up from GameManager.instance.rolesInTrial. For each
 * player it activates the holder for their role and writes their name, using "Unknown" for a null
 * or empty name. The three jurors share one holder and are placed left, middle or right by seat
 * index. Holders are only switched on here, never off, so roles absent from the trial keep
 * whatever state the scene gave them. If two entries share a role, the later one's name wins.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class RoleChargesUI : MonoBehaviour
{
    [Header("Charges Pop Up Roles")]
    [SerializeField] GameObject prosecutorHolder;
    [SerializeField] TMP_Text prosecutorName;
    [SerializeField] GameObject defenseHolder;
    [SerializeField] TMP_Text defenseName;
    [SerializeField] GameObject judgeHolder;
    [SerializeField] TMP_Text judgeName;
    [SerializeField] GameObject witnessHolder;
    [SerializeField] TMP_Text witnessName;
    [SerializeField] GameObject journalistHolder;
    [SerializeField] TMP_Text journalistName;
    [SerializeField] GameObject bailiffHolder;
    [SerializeField] TMP_Text bailiffName;
    [SerializeField] GameObject jurorsHolder;
    [SerializeField] TMP_Text jurorLeftName;
    [SerializeField] TMP_Text jurorMiddleName;
    [SerializeField] TMP_Text jurorRightName;

    public void SetRoles()
    {
        // Iterates over a local copy of the trial list, not the GameManager collection itself.
        List<PlayerData> playersInTrial = new List<PlayerData>();
        playersInTrial.AddRange(GameManager.instance.rolesInTrial);

        foreach (var data in playersInTrial)
        {
            string name = string.IsNullOrEmpty(data.playerName) ? "Unknown" : data.playerName;

            // Roles not listed here, such as NONE, are skipped.
            switch (data.playerRole)
            {
                case ERole.PROSECUTOR:
                    prosecutorHolder.SetActive(true);
                    prosecutorName.text = name;
                    break;
                case ERole.DEFENSE:
                    defenseHolder.SetActive(true);
                    defenseName.text = name;
                    break;
                case ERole.JUDGE:
                    judgeHolder.SetActive(true);
                    judgeName.text = name;
                    break;
                case ERole.BAILIFF:
                    bailiffHolder.SetActive(true);
                    bailiffName.text = name;
                    break;
                case ERole.WITNESS:
                    witnessHolder.SetActive(true);
                    witnessName.text = name;
                    break;
                case ERole.JOURNALIST:
                    journalistHolder.SetActive(true);
                    journalistName.text = name;
                    break;
                case ERole.JURORS:
                    jurorsHolder.SetActive(true);
                    // Seat indices 7, 8 and 9 map to left, middle and right. A juror on any other
                    // seat still activates the holder but gets no name.
                    if (data.emplacementIndex == 7)
                    {
                        jurorLeftName.text = name;
                    }
                    else if (data.emplacementIndex == 8)
                    {
                        jurorMiddleName.text = name;
                    }
                    else if (data.emplacementIndex == 9)
                    {
                        jurorRightName.text = name;
                    }
                    break;
            }
        }
    }
}
