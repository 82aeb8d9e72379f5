/*
 * Mirror network message carrying texture bytes (pngTex) with their width and height.
 */
using Mirror;
using UnityEngine;

public struct AccusedTexture : NetworkMessage
{
    public int width, height;
    public byte[] pngTex;
}
