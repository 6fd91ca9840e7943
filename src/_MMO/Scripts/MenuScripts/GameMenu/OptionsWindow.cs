/*
 * Hides the referenced options window when Close is called, for example from a button.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsWindow : MonoBehaviour
{
    public GameObject optionsWindow;

    public void Close()
    {
        optionsWindow.SetActive(false);
    }
}
