/*
 * Button handler that closes the application; the Unity editor ignores this.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour
{
    public void OnClick()
    {
        Application.Quit();
    }
}
