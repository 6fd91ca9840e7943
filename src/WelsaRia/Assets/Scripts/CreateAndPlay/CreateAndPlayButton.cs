/*
 * Checks and submits a new character. Names shorter than three characters open a warning window.
 * Otherwise a coroutine asks the account manager whether the name is taken, then either shows the
 * taken-name window or creates the character with the account name and the selected class button's
 * class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreateAndPlayButton : MonoBehaviour
{
    public InputField characterName;
    public GameObject nichtLangGenugFenster;
    public GameObject nameBereitsVergebenFenster;
    AccountManager accountManager;
    public string sceneName;

    public void Awake()
    {
        accountManager = FindObjectOfType<AccountManager>();
    }

    public void OnClick()
    {

        if (characterName.text.Length < 3)
        {
            nichtLangGenugFenster.SetActive(true);
            return;
        }

        StartCoroutine(HandleCharacterCreation());
    }

    IEnumerator HandleCharacterCreation()
    {
        bool isNameTaken = false;
        
        // The check coroutine finishes before the local flag is read; its callback writes the
        // result into isNameTaken.
        yield return StartCoroutine(accountManager.IsPlayerNameTakenCoroutine(characterName.text, result => isNameTaken = result));

        if (isNameTaken)
        {
            nameBereitsVergebenFenster.SetActive(true);
            yield break;
        }

        yield return StartCoroutine(accountManager.CreateNewCharacterCoroutine(characterName.text, accountManager.accountName, ClassButton.selectedClassButton.playerClass));
    }

}
