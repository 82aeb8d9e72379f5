/*
 * Adds a newline to the selected text input field when the Return key is released. A coroutine
 * reactivates the field, waits one frame, appends "\n" and moves the caret to the end of the text.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputFieldControls : MonoBehaviour
{
    TMP_InputField inputfield;

    void Awake()
    {
        inputfield = GetComponent<TMP_InputField>();
    }

    IEnumerator FieldFix()
    {
        print("Shift + Enter newline.");
        inputfield.ActivateInputField();
        yield return null;
        inputfield.text += "\n";
        inputfield.MoveTextEnd(false);
    }

    void Update()
    {
        // Without an event system there is no selection to check.
        if (!EventSystem.current)
            return;

        if (EventSystem.current.currentSelectedGameObject == inputfield.gameObject)
        {
            if (Input.GetKeyUp(KeyCode.Return))
            {
                StartCoroutine(FieldFix());
            }
        }
    }
}
