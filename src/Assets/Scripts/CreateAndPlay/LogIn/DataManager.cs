using System.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

// Enters the world with the character selected on the character screen and keeps who it is for the player object
public class DataManager : MonoBehaviour
{
    public static DataManager instance;

    public string accountName;
    public string playerName;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LogIn()
    {
        if (CharacterPrefabUI.selectedCharacterPrefab == null)
        {
            return;
        }
        accountName = FindObjectOfType<AccountManager>().accountName;
        playerName = CharacterPrefabUI.selectedCharacterPrefab.PlayerData.playerName;

        SceneManager.LoadScene(FindObjectOfType<PlayButton>().sceneName);
        StartCoroutine(Connect());
    }

    IEnumerator Connect()
    {
        yield return null; // the game scene is there from the next frame on
        NetworkManager.Singleton.StartClient();
    }
}
