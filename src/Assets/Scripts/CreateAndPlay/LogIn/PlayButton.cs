/*
 * Button handler that starts login through the shared DataManager instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayButton : MonoBehaviour
{
    public string sceneName;
    public void OnClick()
    {
        DataManager.instance.LogIn();
    }
}
