/*
 * Clears every runtime binding override in all action maps, then deletes the saved rebind entry
 * from PlayerPrefs.
 */
using UnityEngine.InputSystem;
using UnityEngine;

public class ResetAllBindings : MonoBehaviour {

    [SerializeField]private InputActionAsset inputActions;

    public void ResetBindings()
    {
        foreach(InputActionMap map in inputActions.actionMaps)
        {
            map.RemoveAllBindingOverrides();
        }

        PlayerPrefs.DeleteKey("rebinds");
    }
}
