/*
 * Map picker overlay. It listens to every MapSelector's onMapSelected event and keeps one selector
 * as current. When another one is chosen, it clears the previous one's highlight and forwards the
 * map type to LobbyUI. Showing and hiding fade the CanvasGroup over 0.2 seconds.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MapSelectionUI : MonoBehaviour, ICanvas
{
    private Canvas canvas;
    private CanvasGroup canvasGroup;
    
    [SerializeField] private List<MapSelector> mapSelectors;
    [SerializeField] private Button backButton;

    private MapSelector currentMapSelector;
    
    private void Awake()
    {
        canvas = GetComponent<Canvas>();
        canvasGroup = GetComponent<CanvasGroup>();

        // Indexing the first entry requires mapSelectors to be non-empty. That selector already
        // counts as current, so clicking it first sends nothing to LobbyUI.
        currentMapSelector = mapSelectors[0];
        
        mapSelectors.ForEach(x =>
        {
            x.onMapSelected += OnMapSelected;
        });
        
        backButton.onClick.AddListener(BackToLobby);
    }

    private void BackToLobby()
    {
        DisableCanvas();
    }

    public void DisableCanvas()
    {
        // The canvas is disabled only after the fade completes, so the fade-out stays visible.
        canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
        {
            canvas.enabled = false;
        });
    }

    public void EnableCanvas()
    {
        canvas.enabled = true;
        
        canvasGroup.DOFade(1, 0.2f);
    }

    private void OnMapSelected(EMAP_TYPE mapType, MapSelector selector)
    {
        if (currentMapSelector == selector)
        {
            return;
        }

        if (currentMapSelector != null)
        {
            currentMapSelector.UnSelectMap();
        }

        currentMapSelector = selector;
        
        LobbyUI.instance.SelectMap(mapType);
    }
}
