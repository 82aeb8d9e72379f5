/*
 * Opens and closes the slate drawing screen. Enabling shows the canvas and the whiteboard
 * indication and starts drawUI.EnableDrawing as a coroutine, while disabling hides both and calls
 * DisableDrawing. The done button does not hide the canvas itself; it cancels the local player's
 * interaction. InitSlate passes drawUI's texture out to the caller.
 */
using UnityEngine;

public class SlateUICanvas : MonoBehaviour, ICanvas
{
    private Canvas _canvas;

    [SerializeField] private DrawUI drawUI;
    [SerializeField] private CustomButton doneButton;

    [SerializeField] private GameObject whiteBoardIndication;
    
    private void Awake()
    {
        doneButton.OnClick.AddListener(CloseSlateUI);
        _canvas = GetComponent<Canvas>();
    }

    private void CloseSlateUI()
    {
        Player.LocalPlayer.PlayerInteraction.CancelInteraction();
    }

    public void DisableCanvas()
    {
        _canvas.enabled = false;
        whiteBoardIndication.SetActive(false);
        drawUI.DisableDrawing();
    }

    public void EnableCanvas()
    {
        _canvas.enabled = true;
        whiteBoardIndication.SetActive(true);
        StartCoroutine(drawUI.EnableDrawing());
    }
    
    public void InitSlate(out Texture2D texture)
    {
        drawUI.InitSlate(out texture);
    }
}
