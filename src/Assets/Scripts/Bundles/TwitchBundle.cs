/*
 * Twitch command payload: message author and message text.
 */
using UnityEngine;

public struct TwitchCommandData
{
    public string Author;

    public string Message;
}
