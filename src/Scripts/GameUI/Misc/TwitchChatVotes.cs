/*
 * Listens to TwitchManager only while enabled and turns chat commands into the local player's
 * Twitch votes. A message is trimmed, stripped of leading '!' and lowercased, so "!Yes", "y" and "
 * YES " all count as a yes poll vote. "a" or "guilty", and "d" or "not guilty", are verdict votes.
 * Other text, empty messages, or a missing local player or game manager are ignored.
 */
using TwitchIntegration;
using UnityEngine;

// Hands the viewers' chat votes to the trial: !yes / !no for the judge's poll, !a (accusation) / !d (defense) for the verdict.
public class TwitchChatVotes : MonoBehaviour, ITwitchCommandHandler
{
    private void OnEnable()
    {
        TwitchManager.AddCommandHandler(OnChatCommand);
    }

    private void OnDisable()
    {
        TwitchManager.RemoveCommandHandler(OnChatCommand);
    }

    private void OnChatCommand(string author, string message)
    {
        HandleCommmand(new TwitchCommandData { Author = author, Message = message });
    }

    public void HandleCommmand(TwitchCommandData data)
    {
        if (Player.LocalPlayer == null || GameManager.instance == null || string.IsNullOrEmpty(data.Message))
            return;

        switch (data.Message.Trim().TrimStart('!').ToLowerInvariant())
        {
            case "yes":
            case "y":
                Player.LocalPlayer.TwitchPollVote(data.Author, true);
                break;
            case "no":
            case "n":
                Player.LocalPlayer.TwitchPollVote(data.Author, false);
                break;
            case "a":
            case "guilty":
                Player.LocalPlayer.TwitchVerdictVote(data.Author, true);
                break;
            case "d":
            case "not guilty":
                Player.LocalPlayer.TwitchVerdictVote(data.Author, false);
                break;
        }
    }
}
