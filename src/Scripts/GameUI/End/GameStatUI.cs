/*
 * Fills one player's row of stats: the name coloured by role, and five stats, each shown in its
 * own list of StatArrayUI widgets. SetStats finds each stat in the given list by the name of the
 * first widget in that stat's UI list. It writes the value to every widget in the list and toggles
 * their higher marker. Speaking time is formatted as a time and the other stats as plain numbers.
 * The local player's row moves to the top and shows the local-player object instead of the remote
 * one.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class GameStatUI : StatUI
{
    private ERole statRole;

    [SerializeField] private TMP_Text pNameText;
    [SerializeField]
    private System.Collections.Generic.List<StatArrayUI> _speakingTimeUI;
    private Stat _speakingTime;

    [SerializeField]
    private System.Collections.Generic.List<StatArrayUI> _emoteCastCountUI;
    private Stat _emoteCastCount;

    [SerializeField]
    private System.Collections.Generic.List<StatArrayUI> _witnessCallsUI;
    private Stat _witnessCallsCount;

    [SerializeField]
    private System.Collections.Generic.List<StatArrayUI> _paperBallCountUI;
    private Stat _paperBallCount;

    [SerializeField]
    private System.Collections.Generic.List<StatArrayUI> _stunCountUI;
    private Stat _stunCount;

    [SerializeField]
    private GameObject localPlayerStatGo;
    [SerializeField]
    private GameObject remotePlayerStatGo;

    public void SetStats(StatPlayerData playerData, System.Collections.Generic.List<Stat> stats)
    {
        // The name shows Unknown unless pName is non-empty.
        pNameText.text = "Unknown";
        statRole = playerData.role;
        SetColor(statRole);
        if (!string.IsNullOrEmpty(playerData.pName))
        {
            pNameText.text = playerData.pName;
        }

        // The local row is recognised by comparing roles, not player identity; SetSiblingIndex(0)
        // moves it first among its siblings.
        if(Player.LocalPlayer.playerRole == this.statRole)
        {
            transform.SetSiblingIndex(0);
            localPlayerStatGo.SetActive(true);
            remotePlayerStatGo.SetActive(false);
        }
        else
        {
            localPlayerStatGo.SetActive(false);
            remotePlayerStatGo.SetActive(true);
        }

        // Each UI list needs at least one widget, because its first entry's name is the lookup
        // key. If stats has no entry with that name, _speakingTime is null, and every widget shows
        // "..." with its higher marker hidden.
        _speakingTime = stats.FirstOrDefault(x => x.name == _speakingTimeUI[0].name);
        WriteStat(_speakingTimeUI, _speakingTime?.value.GetTimeWithFormat() ?? "...", _speakingTime?.higher ?? false);

        _emoteCastCount = stats.FirstOrDefault(x => x.name == _emoteCastCountUI[0].name);
        WriteStat(_emoteCastCountUI, _emoteCastCount?.value.ToString() ?? "...", _emoteCastCount?.higher ?? false);

        _witnessCallsCount = stats.FirstOrDefault(x => x.name == _witnessCallsUI[0].name);
        WriteStat(_witnessCallsUI, _witnessCallsCount?.value.ToString() ?? "...", _witnessCallsCount?.higher ?? false);

        _paperBallCount = stats.FirstOrDefault(x => x.name == _paperBallCountUI[0].name);
        WriteStat(_paperBallCountUI, _paperBallCount?.value.ToString() ?? "...", _paperBallCount?.higher ?? false);

        _stunCount = stats.FirstOrDefault(x => x.name == _stunCountUI[0].name);
        WriteStat(_stunCountUI, _stunCount?.value.ToString() ?? "...", _stunCount?.higher ?? false);
    }

    /// <summary>
    /// Roles that are not listed leave the name text's colour unchanged.
    /// </summary>
    protected override void SetColor(ERole role)
    {
        switch (role)
        {
            case ERole.JUDGE:
                pNameText.color = judgeColor;
                break;
            case ERole.PROSECUTOR:
                pNameText.color = prosecutorColor;
                break;
            case ERole.DEFENSE:
                pNameText.color = defenseColor;
                break;
            case ERole.WITNESS:
            case ERole.JOURNALIST:
            case ERole.BAILIFF:
            case ERole.JURORS:
                pNameText.color = secondaryColor;
                break;
        }
    }

    /// <summary>
    /// Writes the same text and marker state to every widget of one stat, so duplicate displays of
    /// that stat stay in step.
    /// </summary>
    private void WriteStat(System.Collections.Generic.List<StatArrayUI> toWrite, string value, bool higher)
    {
        toWrite.ForEach(x =>
        {
            x.count.text = value;
            x.higherImg.enabled = higher;
        });
    }
}
