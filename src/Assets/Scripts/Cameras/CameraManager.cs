/*
 * Switches the live Cinemachine camera by priority. The new camera gets 10 and the one before it
 * drops to 0, so it wins over cameras left at 0. The culling mask hides the "FPS Layer" from
 * Camera.main in first person and shows it otherwise. Without that layer or camera, nothing
 * changes.
 */
using Unity.Cinemachine;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager instance;

    private CinemachineCamera currentCam;

    private void Awake()
    {
        instance = this;
    }

    public void InitCameras(CinemachineCamera startCamera)
    {
        currentCam = null;
        SwitchCamera(startCamera);
        SetFPSCullingMask(true);
    }

    public void SwitchCamera(CinemachineCamera vcam)
    {
        if (currentCam != null && currentCam != vcam)
        {
            currentCam.Priority = 0;
        }
        vcam.Priority = 10;
        currentCam = vcam;
    }

    public void SetFPSCullingMask(bool fps)
    {
        Camera cam = Camera.main;
        int layer = LayerMask.NameToLayer("FPS Layer");
        if (cam == null || layer < 0) return;

        int fpsLayer = 1 << layer;
        cam.cullingMask = fps ? cam.cullingMask & ~fpsLayer : cam.cullingMask | fpsLayer;
    }
}
