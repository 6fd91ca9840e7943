/*
 * Deletes the character selected in the list once the user retypes its name. The selected name
 * must be on the account's character list and must exactly match the input field. On success it
 * waits for the account manager's delete coroutine, then closes the panel, clears the input and
 * reloads the selection screen. A mismatch, or a name not on the account, opens the mismatch
 * window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeleteCharacterButton : MonoBehaviour
{
    public InputField characterName;
    public GameObject namesNotMatchingWindow;
    AccountManager accountManager;
    public GameObject selectionScreen;
    public GameObject deletePanel;
    CharacterScreenManager characterScreenManager;

    private void Start()
    {
        accountManager = FindObjectOfType<AccountManager>();
        characterScreenManager = FindObjectOfType<CharacterScreenManager>();
    }

    public void DeleteCharacter()
    {
        // With no selected entry, the click does nothing.
        if (CharacterPrefabUI.selectedCharacterPrefab != null)
        {
            string selectedCharacterName = CharacterPrefabUI.selectedCharacterPrefab.PlayerData.playerName;
            StartCoroutine(HandleDeleteCharacter(selectedCharacterName));
        }
    }

    IEnumerator HandleDeleteCharacter(string selectedCharacterName)
    {
        //second Check for Catching Exceptions
        if (accountManager.playersOnThisAccount.Exists(player => player.playerName == selectedCharacterName))
        {
            // The comparison is exact, including letter case and spaces.
            if (characterName.text == selectedCharacterName)
            {
                yield return StartCoroutine(accountManager.DeleteCharacterCoroutine(selectedCharacterName));
                deletePanel.SetActive(false);
                characterName.text = "";
                characterScreenManager.Reload();

            }
            else
            {
                namesNotMatchingWindow.SetActive(true);
            }
        }
        else
        {
            Debug.LogError("Character does not exist in the account.");
            namesNotMatchingWindow.SetActive(true);
        }
    }
}
