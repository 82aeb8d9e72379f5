/*
 * Serializable stats bundles: a stat card's title and categorie, a player's pName, ERole and
 * emplacementIndex, and a stat row's TMP count text and Image.
 */
using System;
using UnityEngine;

[Serializable]
public struct StatCardContent
{
    public string title;
    public string categorie;
}

[Serializable]
public struct StatPlayerData
{
    public string pName;
    public ERole role;
    public int emplacementIndex;
}

[Serializable]
public struct StatArrayUI
{
    public string name;
    public TMPro.TMP_Text count;
    public UnityEngine.UI.Image higherImg;
}
