/*
 * Turns this object each frame, after all Update calls, to face the same way as the main camera,
 * keeping the camera's up direction.
 */
using UnityEngine;

public class BirdCanvas : MonoBehaviour
{
    private void LateUpdate()
    {
        if (Camera.main != null)
            transform.LookAt(transform.position + Camera.main.transform.rotation*Vector3.forward, Camera.main.transform.rotation*Vector3.up);
    }
}
