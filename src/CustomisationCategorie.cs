/*
 * Builds a list of transforms once, on Awake, from the direct children of this object and of two
 * optional extra transforms. It then drops any entry whose name contains "Judge".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;

public class CustomisationCategorie : MonoBehaviour
{
    [ReadOnly]
    public List<Transform> customisationElements = new List<Transform>();

    [SerializeField] private Transform t1;
    [SerializeField] private Transform t2;

    private void Awake()
    {
        // Enumerating a Transform yields only its direct children, not deeper descendants.
        customisationElements.AddRange(transform.Cast<Transform>());

        if (t1 != null)
            customisationElements.AddRange(t1?.Cast<Transform>());

        if (t2 != null)
            customisationElements.AddRange(t2?.Cast<Transform>());

        // The filter runs after all three sources are added, so it also removes matching children
        // of t1 and t2.
        customisationElements.RemoveAll((x) => x.name.Contains("Judge"));
    }
}
