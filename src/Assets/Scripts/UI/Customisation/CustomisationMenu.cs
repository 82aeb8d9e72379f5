/*
 * Shows and hides the customisation screen with a 0.2 second fade and keeps a single category tab
 * selected. While enabled it listens to each tab's selection event, and OnSelectedCategorie
 * unselects the previous tab when a different one is chosen. Opening initialises every tab's
 * holders, loads the judge clothing setting and selects each tab flagged firstSelectedCategorie.
 * Closing saves every holder and the judge clothing value before the fade starts, then turns off
 * the canvas and sock holder once the fade ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CustomisationMenu : MonoBehaviour, ICanvas
{
    private Canvas _canvas;
    private CanvasGroup _canvasGroup;

    [SerializeField] private List<CustomisationCategorieUI> _categories;
    [SerializeField] private JudgeClothingToggle judgeToggle;

    /// <summary>
    /// Null until the first selection. Selecting the same tab again leaves it selected instead of
    /// unselecting it.
    /// </summary>
    private CustomisationCategorieUI selectedCategorie;

    [SerializeField] private bool isGameCustom;
    
    [SerializeField] private GameObject sockHolder;
    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        _canvasGroup = GetComponent<CanvasGroup>();
        
        sockHolder.SetActive(false);
    }

    private void OnEnable()
    {
        _categories.ForEach(x => x.onSelectedCategorie += OnSelectedCategorie);
    }
    
    private void OnDisable()
    {
        _categories.ForEach(x => x.onSelectedCategorie -= OnSelectedCategorie);
    }

    public void EnableCanvas()
    {
        _canvas.enabled = true;
        _canvasGroup.DOFade(1, 0.2f);

        _categories.ForEach(x =>
        {
            sockHolder.SetActive(true);
            judgeToggle.LoadJudgeClothing();
            x.InitHolders();
            
            if (x.firstSelectedCategorie)
            {
                x.SelectCategorie();
            }
        });
    }

    public void DisableCanvas()
    {
        SaveCustom();
        judgeToggle.SaveJudgeClothing();
        
        _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
        {
            _canvas.enabled = false;
            sockHolder.SetActive(false);
        });
    }

    private void OnSelectedCategorie(CustomisationCategorieUI categorie)
    {
        if (selectedCategorie != null && selectedCategorie != categorie)
        {
            selectedCategorie.UnSelectCategorie();
        }

        selectedCategorie = categorie;
    }

    private void SaveCustom()
    {
        _categories.ForEach(x => x.SaveCustom());
    }

    public void BackTo()
    {
        // Only the in-game copy of this menu returns to the role screen and reloads the local
        // player's customisation.
        if (isGameCustom)
        {
            LobbyUI.instance.BackToRoleUI();
            Player.LocalPlayer.PlayerCustomisation.LoadCustomisation();
        }
    }
}
