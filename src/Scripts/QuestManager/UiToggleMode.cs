/*
 * Flips UiMoveMode each time Backspace is pressed while Left Alt is held.
 */
using UnityEngine;

public class UiToggleMode : MonoBehaviour
{
    public bool UiMoveMode;

    private void Update()
    {
        // GetKeyDown is true only on the frame of the press, so holding both keys flips the mode
        // once.
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Backspace))
        {
            if (UiMoveMode)
            {
                UiMoveMode = false;
            }
            else
            {
                UiMoveMode = true;
            }
        }
    }
}
