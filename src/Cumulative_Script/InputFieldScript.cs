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
    private void Update()
    {
        if (inputField.isFocused)
        {
            inputManager.inputFieldSelected = true;
        }
        else
        {
            inputManager.inputFieldSelected = false;
        }
    }
}
