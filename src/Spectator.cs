/*
 * Exposes a spectator's index, set in the inspector.
 */
using UnityEngine;

public class Spectator : MonoBehaviour
{
    [SerializeField] private int spectatorIndex;

    #region Getter
    public int SpectatorIndex => spectatorIndex;
    #endregion Getter
}
