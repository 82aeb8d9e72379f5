/*
 * Physics for a projectile. StartPhysics unfreezes the Rigidbody and pushes it along its parent's
 * forward direction. CollisionManagement damps it on ground or props, freezes it after 5 seconds
 * and deactivates the parent object after 15.
 */
using System;
using UnityEngine;

public class PaperBallPhysics : MonoBehaviour, IProjectilePhysics
{
    public event Action<GameObject> onCollision;
    [SerializeField] private Rigidbody _rb;
    [SerializeField] private float forwardForce = 100f;
    public void SetRigidBody()
    {
        _rb.useGravity = true;
    }
    public void StartPhysics()
    {
        _rb.isKinematic = false;
        Vector3 dir = transform.parent.forward;
        // The impulse is scaled by fixedDeltaTime, as PaperBall does.
        _rb.AddForce(forwardForce * dir * Time.fixedDeltaTime, ForceMode.Impulse);
    }
    public void UpdatePhysics()
    {
    }

    public void CollisionManagement(string tag)
    {
        if(tag == "GROUND" || tag == "PROPS") {
            _rb.linearDamping = 3;
            _rb.angularDamping = 3;
        }
        // Every call schedules its own pair of timers, so repeated collisions queue repeated
        // freezes and deactivations.
        Invoke(nameof(KillProjectile), 15);
        Invoke(nameof(SetKinematic), 5);
    }

    private void SetKinematic()
    {
        _rb.isKinematic = true;
    }


    private void KillProjectile()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
