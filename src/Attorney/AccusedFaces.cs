/*
 * Shows the accused on a photo and on a head screen. The server picks a new head index, and the
 * SyncVar hook on each client puts that texture on the head material. The photo is decoded from
 * PNG bytes into a new texture. The verdict reaction swaps in the guilty or not-guilty head
 * locally.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public class AccusedFaces : NetworkBehaviour
{
    private static readonly int BaseMap = Shader.PropertyToID("_BaseMap");

    [Header("Photo")]
    [SerializeField] private Renderer photoRenderer;

    [Header("Head")]
    [SerializeField] private Renderer headRenderer;
    [SerializeField] private List<Texture> headTextures;
    [SerializeField] private Texture guiltyHead;
    [SerializeField] private Texture notGuiltyHead;

    [SyncVar(hook = nameof(UpdatedHeadSpriteIndex))] private int headSpriteIndex;

    // Each evidence played changes the accused's expression on every screen
    [Server]
    public void GetNewHeadSpriteIndex()
    {
        if (headTextures.Count < 2)
            return;

        // Adding 1 to Count-1 and wrapping never repeats the current face. With four textures and
        // index 1, Random.Range(1, 4) gives 1 to 3, so the new index is 2, 3 or 0.
        headSpriteIndex = (headSpriteIndex + Random.Range(1, headTextures.Count)) % headTextures.Count;
    }

    private void UpdatedHeadSpriteIndex(int oldValue, int newValue)
    {
        headRenderer.materials[0].SetTexture(BaseMap, headTextures[newValue]);
    }

    public void SetAccusedTexture(AccusedTexture texture)
    {
        Texture2D photo = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
        photo.LoadImage(texture.pngTex);
        photo.Apply();
        photoRenderer.materials[0].SetTexture(BaseMap, photo);
    }

    public void StartAccusedReact(bool guilty)
    {
        headRenderer.materials[0].SetTexture(BaseMap, guilty ? guiltyHead : notGuiltyHead);
    }
}
