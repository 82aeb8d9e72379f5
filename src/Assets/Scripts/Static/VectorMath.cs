/*
 * Removes a vector's component along a direction, leaving only its perpendicular part.
 */
using UnityEngine;

public static class VectorMath
{
    public static Vector3 RemoveDotVector(Vector3 vector, Vector3 direction)
    {
        direction.Normalize();
        return vector - Vector3.Dot(vector, direction) * direction;
    }
}
