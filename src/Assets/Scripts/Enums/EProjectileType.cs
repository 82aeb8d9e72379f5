/*
 * Projectile kinds: ball (0) or plane (1).
 */
using UnityEngine;

public enum EPROJECTILE_TYPE
{
    BALL,
    PLANE,
}
