/*
 * A TMP_Dropdown that raises its own Canvas to sorting order 30001 while the option list is open,
 * so the list draws above other canvases, and drops it back to order 2 when the list is destroyed.
 * Opening the list and changing the value both play the confirm sound through AudioManager.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CustomDropDown : TMP_Dropdown
{
    protected override void Start()
    {
        base.Start();

        if (TryGetComponent(out Canvas canvas))
        {
            canvas.overrideSorting = false;
        }
        
        onValueChanged.AddListener((x) => 
        {
            AudioManager.instance.PlayButtonConfirm();
        });
    }

    protected override GameObject CreateDropdownList(GameObject template)
    {
        AudioManager.instance.PlayButtonConfirm();

        if (TryGetComponent(out Canvas canvas))
        {
            canvas.overrideSorting = true;
            canvas.sortingOrder = 30001;
        }
        
        return base.CreateDropdownList(template);
    }
    
    protected override void DestroyDropdownList(GameObject dropdownList)
    {
        if (TryGetComponent(out Canvas canvas))
        {
            canvas.overrideSorting = false;
            canvas.sortingOrder = 2;
        }
        
        base.DestroyDropdownList(dropdownList);
    }

    /// <summary>
    /// Resets the sorting without destroying the list, for when the owning canvas is hidden while
    /// the list is still open.
    /// </summary>
    public void CanvasDisabled()
    {
        if (TryGetComponent(out Canvas canvas))
        {
            canvas.overrideSorting = false;
            canvas.sortingOrder = 2;
        }
    }
}
