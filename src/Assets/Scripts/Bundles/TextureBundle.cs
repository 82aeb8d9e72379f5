/*
 * Serializable texture bytes (pngTex) with width and height; same fields as AccusedTexture.
 */
using UnityEngine;
[System.Serializable]
public struct TextureStruct
{
    public int width;

    public int height;

    public byte[] pngTex;
}
