using DG.Tweening;
using Mirror;
using UnityEngine;

public class PlayerCollision : NetworkBehaviour
{
    private Vector3 baseScale;

    public void InitPlayerCollision(ERole role)
    {
        switch (role)
        {
            default:
                baseScale = Vector3.one;
                break;
            case ERole.JUDGE:
                // The judge is drawn at 1.5x. RpcHit restores this scale after a punch.
                baseScale = new Vector3(1.5f, 1.5f, 1.5f);
                break;
            case ERole.PROSECUTOR:
            case ERole.DEFENSE:
            case ERole.WITNESS:
            case ERole.JOURNALIST:
            case ERole.BAILIFF:
            case ERole.JURORS:
                baseScale = Vector3.one;
                break;
        }
    }
    #region Hit
    /// <summary>
    /// Sets the players model in a hit phase
    /// </summary>
    public void Hit(float stretchFactor)
    {
        // A ClientRpc, so this must be called on the server to reach the clients.
        RpcHit(stretchFactor);
    }


    /// <summary>
    /// Calls all other clients to visually show the player as being hit by a paper ball.
    /// </summary>
    [ClientRpc]
    void RpcHit(float stretch)
    {
        AudioManager.instance.PlayOneShot(FMODEvent.instance.paperBallHit, transform.position);
        Vector3 stretchFactor = new Vector3(stretch, stretch, stretch);
        // The punch is added onto the current scale for 0.2s. Resetting to baseScale afterwards
        // drops any leftover scale and keeps the role's size.
        transform.DOPunchScale(stretchFactor, .2f).OnComplete(() =>
        {
            transform.localScale = baseScale;
        });
    }

    #endregion Hit
}
