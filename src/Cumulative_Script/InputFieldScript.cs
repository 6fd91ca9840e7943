/*
 * Mirrors this TMP input field's focus into the parent InputManager's flag.
 */
using UnityEngine;

public class InputFieldScript : MonoBehaviour
{

    private InputManager inputManager;
    
    private void Start()
    {
        inputField = GetComponent<TMPro.TMP_InputField>();
        inputManager = GetComponentInParent<InputManager>();
    }

    TMPro.TMP_InputField inputField;
    bool wasFocused;
    private void Update()
    {
        if (inputField.isFocused)
        {
            inputManager.inputFieldSelected = true;
        }
        else if (wasFocused)
        {
            // Cleared only on the frame focus is lost, so an unfocused field never clears a flag
            // that another focused field set.
            inputManager.inputFieldSelected = false;
        }
        wasFocused = inputField.isFocused;
    }
}
