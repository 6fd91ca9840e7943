/*
 * Holds the escape menu's button handlers; each one hides escMenu. Back and Options also clear
 * HideShowEscMenu.escMenuShowing so that flag matches the hidden menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EscMenu : MonoBehaviour
{
    public GameObject escMenu;
    public HideShowEscMenu hideShowEscMenu;
    public GameObject OptionsMenu;
    public string scene;

    public void Back()
    {
        escMenu.SetActive(false);
        hideShowEscMenu.escMenuShowing = false;
    }
    public void Options()
    {
        escMenu.SetActive(false);
        hideShowEscMenu.escMenuShowing = false;

        OptionsMenu.SetActive(true);
    }

    public void Logout()
    {
        // Logout does nothing unless the parent NetworkObject is the local player.
        if (!GetComponentInParent<Unity.Netcode.NetworkObject>().IsLocalPlayer)
            return; //if this is not our player then exit

        Debug.Log("Logout called");

        escMenu.SetActive(false);

        // The network session is shut down and its NetworkManager object destroyed before the
        // scene named in scene is loaded.
        Unity.Netcode.NetworkManager.Singleton.Shutdown();
        Destroy(Unity.Netcode.NetworkManager.Singleton.gameObject);

        Debug.Log("Logout done");

        SceneManager.LoadScene(scene);
    }

    public void Quit()
    {
        escMenu.SetActive(false);
        Application.Quit();
    }
}
