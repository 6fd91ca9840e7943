/*
 * Holds one flag telling whether a text input field currently has focus.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public bool inputFieldSelected = false;
}
