/*
 * Fills one board news slot with an article title and image and hides the slot's empty
 * placeholder.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoardNewsUI : MonoBehaviour
{
    [SerializeField] TMP_Text articleTitleTxt;
    [SerializeField] RawImage articleImg;
    [SerializeField] Image empty;
    public void ShowNews(string articleTitle, Texture2D texture)
    {
        empty.enabled = false;
        this.articleTitleTxt.text = articleTitle;
        this.articleImg.texture = texture;
    }
}
