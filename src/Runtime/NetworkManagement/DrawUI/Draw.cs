using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Paints mouse strokes into a 256 by 256 texture shown by drawImage, keeping a CPU copy of every
/// pixel.
/// </summary>
public class Draw : MonoBehaviour
{
    private const int TextureSize = 256;

    [SerializeField] private RawImage drawImage;
    [SerializeField] private Color backgroundColor = Color.white;
    [SerializeField] private Color defaultColor = Color.black;

    public Texture2D generatedTexture { get; private set; }

    private Color32[] pixels;
    private Color32 brushColor;
    private int brushSize = 2;
    private bool isErasing;
    private bool canDraw;
    private Vector2Int? lastPixel;

    private void Awake()
    {
        ResetColor();
    }

    /// <summary>
    /// Each call makes a new texture and pixel buffer filled with the background; until then Update
    /// and Clear do nothing.
    /// </summary>
    public void InitSlate(out Texture2D texture)
    {
        generatedTexture = new Texture2D(TextureSize, TextureSize, TextureFormat.RGBA32, false);
        pixels = new Color32[TextureSize * TextureSize];
        drawImage.texture = generatedTexture;
        Clear();
        texture = generatedTexture;
    }

    public void EnableDrawing()
    {
        canDraw = true;
    }

    public void DisableDrawing()
    {
        canDraw = false;
        lastPixel = null;
    }

    public void ResetColor()
    {
        brushColor = defaultColor;
        isErasing = false;
    }

    public void SetColor(Color color)
    {
        brushColor = color;
    }

    public void SetEraser(bool erase)
    {
        isErasing = erase;
    }

    public void SetBrushSize(int size)
    {
        brushSize = size;
    }

    public void Clear()
    {
        if (generatedTexture == null)
            return;

        System.Array.Fill(pixels, (Color32)backgroundColor);
        ApplyPixels();
    }

    private void Update()
    {
        if (!canDraw || generatedTexture == null)
            return;

        Mouse mouse = Mouse.current;
        Vector2Int pixel = default;
        // No mouse, button up or pointer off the image ends the stroke, so the next press does not
        // join the old one with a line.
        if (mouse == null || !mouse.leftButton.isPressed || !TryGetPixel(mouse.position.ReadValue(), out pixel))
        {
            lastPixel = null;
            return;
        }

        // The first frame of a stroke draws a single dot; later frames join the previous pixel, so
        // fast moves leave no gaps.
        PaintLine(lastPixel ?? pixel, pixel);
        lastPixel = pixel;
        ApplyPixels();
    }

    private bool TryGetPixel(Vector2 screenPosition, out Vector2Int pixel)
    {
        RectTransform area = drawImage.rectTransform;
        // Takes the screen position as a world point, which holds when the image's world space is
        // in screen pixels, as on an overlay canvas.
        Vector2 local = area.InverseTransformPoint(screenPosition);
        Rect rect = area.rect;
        float u = (local.x - rect.x) / rect.width;
        float v = (local.y - rect.y) / rect.height;
        // e.g. a 512-wide rect with the pointer 128 units from its left edge gives u 0.25 and
        // pixel x 64.
        pixel = new Vector2Int((int)(u * TextureSize), (int)(v * TextureSize));
        // u or v of exactly 1 counts as outside, so pixels stay within 0–255.
        return u >= 0 && u < 1 && v >= 0 && v < 1;
    }

    private void PaintLine(Vector2Int from, Vector2Int to)
    {
        // One step per pixel along the longer axis: (0,0) to (10,4) takes 10 steps and 11 dots;
        // equal points paint the same dot twice.
        int steps = Mathf.Max(Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y), 1);
        for (int i = 0; i <= steps; i++)
        {
            float t = (float)i / steps;
            PaintDot(Mathf.RoundToInt(Mathf.Lerp(from.x, to.x, t)), Mathf.RoundToInt(Mathf.Lerp(from.y, to.y, t)));
        }
    }

    private void PaintDot(int centerX, int centerY)
    {
        // Erasing paints backgroundColor, the same colour Clear uses.
        Color32 color = isErasing ? (Color32)backgroundColor : brushColor;
        for (int y = -brushSize; y <= brushSize; y++)
        {
            for (int x = -brushSize; x <= brushSize; x++)
            {
                int px = centerX + x;
                int py = centerY + y;
                // Disc of radius brushSize, clipped at the edges; size 2 covers 13 pixels, size 0
                // one pixel.
                if (x * x + y * y > brushSize * brushSize || px < 0 || py < 0 || px >= TextureSize || py >= TextureSize)
                    continue;

                // Row-major: index y * 256 + x.
                pixels[py * TextureSize + px] = color;
            }
        }
    }

    private void ApplyPixels()
    {
        // The whole texture is uploaded on every painted frame.
        generatedTexture.SetPixels32(pixels);
        generatedTexture.Apply();
    }
}
