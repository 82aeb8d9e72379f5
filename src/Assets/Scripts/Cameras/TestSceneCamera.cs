/*
 * Test-scene camera switcher: at start it drops every listed camera to priority 0 and raises the
 * start camera to 10. The Up and Down arrows then step an index through the list. Each change
 * moves priority 10 to the camera at that index and shows its name in the text field.
 */
using Unity.Cinemachine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TestSceneCamera : MonoBehaviour
{
    [SerializeField] private List<CinemachineCamera> _cameras;
    [SerializeField] private CinemachineCamera startCamera;

    [SerializeField] private TMP_Text roleText;

    private CinemachineCamera currentCam;

    private event Action onIndexChange;

    int index;

    private void Start()
    {
        onIndexChange += OnIndexChange;
        _cameras.ForEach(x =>
        {
            x.Priority = 0;
        });

        startCamera.Priority = 10;
        currentCam = startCamera;
        index = _cameras.IndexOf(startCamera);
        onIndexChange?.Invoke();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            index++;
            onIndexChange?.Invoke();
        }else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            index--;
            onIndexChange?.Invoke();
        }
    }

    private void OnIndexChange()
    {
        // The clamp keeps presses past either end on the first or last camera. A start camera
        // missing from the list gives IndexOf -1, which clamps to 0.
        index = Mathf.Clamp(index, 0, _cameras.Count - 1);

        if (currentCam != null)
        {
            currentCam.Priority = 0;
        }
        _cameras[index].Priority = 10;
        currentCam = _cameras[index];

        roleText.text = currentCam.name;
    }

}
