/*
 * Projectile physics contract whose onCollision event hands subscribers the collided GameObject.
 */
using System;
using UnityEngine;

public interface IProjectilePhysics
{
    public event Action<GameObject> onCollision;

    public void SetRigidBody();

    public void StartPhysics();

    public void UpdatePhysics();

    public void CollisionManagement(string tag);

}
