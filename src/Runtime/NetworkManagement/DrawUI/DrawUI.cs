using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one base tool (pen or eraser), at most one color and one size selected at a time.
/// </summary>
public class DrawUI : MonoBehaviour
{
    [SerializeField] private Draw _draw;
    [SerializeField] private ClearTool clear;
    [SerializeField] private BaseTool pen;
    [SerializeField] private BaseTool eraser;
    [SerializeField] private List<ColorTool> colorTools;
    [SerializeField] private List<SizeTool> sizeTools;
    private DrawUIButton selectedColorTool;
    private DrawUIButton selectedSizeTool;
    private DrawUIButton selectedBaseTool;

    private void Start()
    {
        // Every subscription here must be removed again in OnDestroy.
        pen.onClick += OnPenToolClicked;
        eraser.onClick += OnEraseToolClicked;
        clear.onClick += Clear;
        colorTools.ForEach(x => x.onClick += OnColorToolClicked);
        sizeTools.ForEach(x => x.onClick += OnSizeToolClicked);

        // Sets pen with the default (first) color and default (first) size
        selectedBaseTool = pen;
        selectedBaseTool.Select();
        // colorTools and sizeTools need at least one entry, or this indexing throws.
        selectedColorTool = colorTools[0];
        selectedColorTool.Select();
        selectedSizeTool = sizeTools[0];
        selectedSizeTool.Select();
    }

    /// <summary>
    /// This overrides the <b>onClick</b> and is responsible of the logic behind <b>clearing the slate</b> 
    /// </summary>
    /// <param name="button"></param>
    private void Clear(DrawUIButton button) => button.Select();

    private void OnDestroy()
    {
        pen.onClick -= OnPenToolClicked;
        eraser.onClick -= OnEraseToolClicked;
        clear.onClick -= Clear;
        colorTools.ForEach(x => x.onClick -= OnColorToolClicked);
        sizeTools.ForEach(x => x.onClick -= OnSizeToolClicked);
    }

    /// <summary>
    /// This overrides the <b>onClick</b> and is responsible of the logic behind <b>pen tool</b>
    /// </summary>
    /// <param name="button"></param>
    private void OnPenToolClicked(DrawUIButton button)
    {
        // Clicking the tool that is already active does nothing.
        if (selectedBaseTool == button) return;

        if (selectedBaseTool != null)
            selectedBaseTool.UnSelect();

        // Selects the first (default) color
        selectedColorTool = colorTools[0];
        selectedColorTool.Select();

        selectedBaseTool = button;
        button.Select();
    }

    /// <summary>
    /// This overrides the <b>onClick</b> and is responsible of the logic behind <b>eraser tool</b>
    /// </summary>
    /// <param name="button"></param>
    private void OnEraseToolClicked(DrawUIButton button)
    {
        if (selectedBaseTool == button) return;

        if (selectedBaseTool != null)
            selectedBaseTool.UnSelect();
        if (selectedColorTool != null)
            selectedColorTool.UnSelect();

        // The eraser has no color. Null lets the next color click skip UnSelect and switch back to
        // the pen.
        selectedColorTool = null;
        
        selectedBaseTool = button;
        button.Select();
    }

    /// <summary>
    /// This overrides the <b>onClick</b> and is responsible of the logic behind <b>color tool</b>
    /// </summary>
    /// <param name="button"></param>
    private void OnColorToolClicked(DrawUIButton button)
    {
        if (selectedColorTool == button) return;

        if (selectedColorTool != null)
            selectedColorTool.UnSelect();

        // Selects pen if not already select
        selectedBaseTool = pen; 
        pen.Select();
        eraser.UnSelect();

        selectedColorTool = button;
        button.Select();
    }

    /// <summary>
    /// This overrides the <b>onClick</b> and is responsible of the logic behind <b>size tool</b>
    /// </summary>
    /// <param name="button"></param>
    private void OnSizeToolClicked(DrawUIButton button)
    {
        if (selectedSizeTool == button) return;

        if (selectedSizeTool != null)
            selectedSizeTool.UnSelect();

        selectedSizeTool = button;
        button.Select();
    }

    /// <summary>
    /// Resets only the drawing color; the buttons keep their selected look.
    /// </summary>
    public void ResetUI() => _draw.ResetColor();

    /// <summary>
    /// After a short delay, it will enable the drawing in the drawer's slate.
    /// </summary>
    /// <returns></returns>
    public IEnumerator EnableDrawing()
    {
        // This only runs when started with StartCoroutine; calling the method alone does nothing.
        yield return new WaitForSeconds(0.1f);
        _draw.EnableDrawing();
    }

    public void DisableDrawing() => _draw.DisableDrawing();

    public void InitSlate(out Texture2D texture) => _draw.InitSlate(out texture);

    public Texture2D GetTexture() => _draw.generatedTexture;

    /// <summary>
    /// Erases everything that has been drawn in the slate
    /// </summary> 
    public void ForceClearDrawing() => _draw.Clear();
}
