/*
 * Shows the how-to-play pages one at a time and holds the language picker. Next and Previous swap
 * the active page and restart a shake on the balance image. Update checks the page index every
 * frame and shows Previous everywhere but the first page, and Quit in place of Next on the last
 * page. Picking a language selects that locale and saves its dropdown index under "LOCAL".
 * EnableCanvas loads the saved index into the dropdown and fades in on the first page.
 * DisableCanvas fades out, kills the shake and resets the index and pages.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class HowToPlayPanel : MonoBehaviour, ICanvas
{
    [SerializeField] List<GameObject> panels;

    /// <summary>
    /// Index into panels; DisableCanvas resets it to 0.
    /// </summary>
    int currentPanelIndex;

    public GameObject prevButton;
    public GameObject nextButton;
    public GameObject quitButton;
    [SerializeField] GameObject balance;

    Canvas _canvas;
    CanvasGroup _canvasGroup;

    [SerializeField] private TMP_Dropdown localsDropdown;

    /// <summary>
    /// The running shake on the balance image; it is killed before each restart so only one shake
    /// runs at a time.
    /// </summary>
    private Tweener imageTween;

    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    private void OnEnable()
    {
        // The lambda ignores the int it receives and reads the dropdown's own value.
        localsDropdown.onValueChanged.AddListener((int a) => { LocalDropdownValueChanged(localsDropdown); });
    }

    void LocalDropdownValueChanged(TMP_Dropdown change)
    {
        SetNewLocale(change.value);
    }

    public void SetNewLocale(int v)
    {
        // v indexes the localization system's AvailableLocales list, so the dropdown's options
        // must be in the same order.
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[v];
        SaveService.Client.Save("LOCAL", v);
    }

    async void InitLocals()
    {
        float local = await LoadLocal();
        // The saved number comes back as a float and is cast to a dropdown index; the "0" default
        // passed to Load is used when nothing has been saved.
        localsDropdown.value = (int)local;
    }

    public async Task<float> LoadLocal()
    {
        return await SaveService.Client.Load<float>("LOCAL", "0");
    }

    public void Next()
    {
        if (currentPanelIndex > panels.Count - 1)
            return;

        var prevPanelIndex = currentPanelIndex;
        ++currentPanelIndex;

        panels[prevPanelIndex].SetActive(false);
        panels[currentPanelIndex].SetActive(true);

        if (imageTween != null)
        {
            imageTween.Kill();
            imageTween = null;
        }

        // A 3-second shake with strength 3, vibrato 10 and randomness 90, with fadeOut off and
        // harmonic randomness.
        imageTween = balance.transform.DOShakeRotation(3, 3, 10, 90, false, ShakeRandomnessMode.Harmonic);
    }

    public void Previous()
    {
        if (currentPanelIndex <= 0)
            return;

        var prevPanelIndex = currentPanelIndex;
        --currentPanelIndex;

        panels[prevPanelIndex].SetActive(false);
        panels[currentPanelIndex].SetActive(true);

        if (imageTween != null)
        {
            imageTween.Kill();
            imageTween = null;
        }

        imageTween = balance.transform.DOShakeRotation(3, 3, 10, 90, false, ShakeRandomnessMode.Harmonic);
    }

    public void Update()
    {
        // SetActive is called only when the button's state differs from what the index needs, so
        // each frame is just a check.
        if (currentPanelIndex == 0 && prevButton.activeSelf)
        {
            prevButton.SetActive(false);
        }
        else if (currentPanelIndex != 0 && prevButton.activeSelf == false)
        {
            prevButton.SetActive(true);
        }

        // On the last page Quit replaces Next; on any earlier page Next returns and Quit hides.
        if (currentPanelIndex == panels.Count - 1 && nextButton.activeSelf)
        {
            nextButton.SetActive(false);
            quitButton.SetActive(true);
        }
        else if (currentPanelIndex < panels.Count - 1 && nextButton.activeSelf == false)
        {
            quitButton.SetActive(false);
            nextButton.SetActive(true);
        }
    }

    public void EnableCanvas()
    {
        InitLocals();

        imageTween = balance.transform.DOShakeRotation(3, 3, 10, 90, false, ShakeRandomnessMode.Harmonic);

        _canvas.enabled = true;
        // Every page is turned off and then the first is shown, so the panel opens on page one.
        panels.ForEach(x => x.SetActive(false));
        panels[0].SetActive(true);
        _canvasGroup.DOFade(1, 0.2f);
    }

    public void DisableCanvas()
    {
        if (imageTween != null)
        {
            imageTween.Kill();
            imageTween = null;
        }

        // The index resets at once, but the pages change back only after the fade, so the content
        // does not jump while fading out.
        quitButton.SetActive(false);
        currentPanelIndex = 0;
        _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
        {
            panels.ForEach(x => x.SetActive(false));
            panels[0].SetActive(true);
            _canvas.enabled = false;
        });
    }
}
