/*
 * Publishes an article from the local client: the image is PNG-encoded into a TextureStruct and
 * validated on the server, which counts the article in the game manager. The image is then rebuilt
 * and shown on every client, while the owning client gets its article count and a publishing
 * animation.
 */
using Mirror;
using UnityEngine;

public class PlayerJournalist : NetworkBehaviour
{
    public int PublishedArticleCount { get; set; }

    public void InitPlayerJournalist()
    {
    }

    public void ResetPlayerJournalist()
    {
        PublishedArticleCount = 0;
    }

    #region Publish
    public void Publish(string articleTitle, Texture2D texture2D)
    {
        // The count is raised on the client before sending, and the server echoes it back
        // unchanged to the owner through TargetPublish.
        PublishedArticleCount++;

        TextureStruct networkableTex =
            CreateNetworkableTexture(texture2D, texture2D.height, texture2D.width);

        CmdPublish(articleTitle, networkableTex, PublishedArticleCount);
    }

    [Command]
    private void CmdPublish(string articleTitle, TextureStruct networkableTex, int publishedArticleCount)
    {
        if (!Slate.IsValidSlateTexture(networkableTex))
            return;

        GameManager.instance.ArticlePublished();
        TargetPublish(publishedArticleCount);
        RpcPublish(articleTitle, networkableTex);
    }

    [ClientRpc]
    private void RpcPublish(string articleTitle, TextureStruct networkableTex)
    {
        if (!Slate.IsValidSlateTexture(networkableTex))
            return;

        Texture2D texture2D =
            new Texture2D(networkableTex.width, networkableTex.height, TextureFormat.RGBA32, false);
        texture2D.LoadImage(networkableTex.pngTex);
        texture2D.Apply();

        GameUI.instance.UpdateNewsOnBoard(articleTitle, texture2D);
        GameUI.instance.StartArticlePopUp(articleTitle, texture2D);
    }

    [TargetRpc]
    private void TargetPublish(int publishedArticleCount)
    {
        GameUI.instance.UpdatedPublishedArticleCount(publishedArticleCount);
        Player.LocalPlayer.NetworkAnimator.SetTrigger("Publishing_Trigger");
    }

    private TextureStruct CreateNetworkableTexture(Texture2D texture2D, int height, int width)
    {
        // A missing texture yields a default struct with no PNG data.
        if (!texture2D)
        {
            return new TextureStruct();
        }

        byte[] data = texture2D.EncodeToPNG();
        
        return new TextureStruct
        {
            height = height,
            width = width,
            pngTex = data
        };
    }
    #endregion
}
