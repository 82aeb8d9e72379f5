/*
 * Shows a witness's picture on a sign by shifting its back and front materials into a texture
 * atlas, and tints its base by role. InitSign builds a name-to-offset table from witnessNames, and
 * SetWitnessSign looks a name up and applies the offset and the colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WitnessSign : MonoBehaviour
{
    Dictionary<string, Vector2> witnessAtlasDic = new();

    [Header("Witness Ref")]
    [SerializeField] private List<string> witnessNames;

    [Header("Colors")]
    [SerializeField] private Color defColor;
    [SerializeField] private Color prosecutorColor;

    private Material backMat;
    private Material frontMat;
    private Material baseMat;
    private Renderer renderer;

    private bool isInit = false;
    private void Awake()
    {
        InitSign();
    }

    public void InitSign()
    {
        // Guarded so a caller can run it before Awake without adding the names twice, which would
        // throw on the duplicate keys.
        if (isInit) return;
        isInit = true;

        renderer = GetComponent<Renderer>();
        // Needs a renderer with at least three materials, in the order base, back, front.
        baseMat = renderer.materials[0];
        backMat = renderer.materials[1];
        frontMat = renderer.materials[2];

        float yOffSet = 0;
        float xOffSet = 0f - 0.125f;

        for (int i = 0; i < witnessNames.Count; i++)
        {
            // Cells are an eighth wide: names 0 to 7 get x 0 to 0.875 on row y 0; after the eighth
            // the row drops by 0.125, and name 8 wraps to x 0 at y -0.125.
            xOffSet += 0.125f;
            xOffSet %= 1;
            witnessAtlasDic.Add(witnessNames[i], new Vector2(xOffSet, yOffSet));

            if(xOffSet >= 0.875)
            {
                yOffSet -= 0.125f;
            }
        }
    }

    public void SetWitnessSign(string witnessRef, ERole role)
    {
        // Matching ignores case; First throws if no name matches.
        Vector2 pos = witnessAtlasDic.First(x => x.Key.ToLower() == witnessRef.ToLower()).Value;
        backMat.SetTextureOffset("_BaseMap", pos);
        frontMat.SetTextureOffset("_BaseMap", pos);

        // DEFENSE uses defColor; every other role gets prosecutorColor.
        Color color = role == ERole.DEFENSE ? defColor : prosecutorColor;
        baseMat.SetColor("_BaseColor", color);
    }
}
