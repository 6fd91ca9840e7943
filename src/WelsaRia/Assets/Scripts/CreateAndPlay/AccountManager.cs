/*
 * Shows and edits the characters of one account. It reads the account record and each listed
 * character from DatabaseManager, builds one UI row per character, and rebuilds the rows after
 * each create or delete. The coroutines do all their work before ending with yield break, so
 * everything is done within the first StartCoroutine step. accountData mirrors the saved account
 * and is overwritten by every LoadCharacters call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AccountManager : MonoBehaviour
{
    // Stand-in for signing in: the account named when the client starts
    public static string signedInAccount = "player";

    public string accountName;
    public AccountData accountData = new AccountData();
    public List<PlayerData> playersOnThisAccount = new List<PlayerData>();

    public CharacterPrefabUI characterPrefab;
    public Transform characterList;

    private void Start()
    {
        // The account is read from the static signedInAccount once at Start; changing that value
        // afterwards does not switch this manager.
        accountName = signedInAccount;
        LoadCharacters();
    }

    public IEnumerator IsPlayerNameTakenCoroutine(string name, Action<bool> result)
    {
        // The result is delivered synchronously, before the coroutine's only step ends.
        result(DatabaseManager.instance.IsPlayerNameTaken(name));
        yield break;
    }

    public IEnumerator CreateNewCharacterCoroutine(string characterName, string accountName, PlayerClass playerClass)
    {
        PlayerData playerData = new PlayerData();
        playerData.playerName = characterName;
        playerData.playerLevel = 1;
        playerData.playerClass = playerClass;
        playerData.playerSpec = Spec.None;
        // The character file is written before the account lists its name.
        DatabaseManager.instance.CreateOrUpdateUser(playerData);

        // The name is appended to accountData, but the save uses the accountName parameter, not
        // the field.
        accountData.playerNames.Add(characterName);
        DatabaseManager.instance.SaveAccountData(accountName, accountData);
        LoadCharacters();
        yield break;
    }

    public IEnumerator DeleteCharacterCoroutine(string characterName)
    {
        // Unlisting comes before the file is deleted.
        accountData.playerNames.Remove(characterName);
        DatabaseManager.instance.SaveAccountData(accountName, accountData);
        DatabaseManager.instance.DeletePlayer(characterName);
        LoadCharacters();
        yield break;
    }

    // Reads the account and its characters and shows one row for each character
    private void LoadCharacters()
    {
        // Replaces accountData with the saved copy, so unsaved changes to it are dropped.
        accountData = DatabaseManager.instance.GetAccountData(accountName);
        playersOnThisAccount.Clear();
        foreach (string playerName in accountData.playerNames)
        {
            // GetPlayerData calls back before returning, so the list is full before the rows are
            // built.
            DatabaseManager.instance.GetPlayerData(playerName, accountName, playerData => playersOnThisAccount.Add(playerData));
        }

        foreach (Transform row in characterList)
        {
            // Destroy takes effect at the end of the frame, so the old rows are still children
            // while the new ones are added.
            Destroy(row.gameObject);
        }
        foreach (PlayerData playerData in playersOnThisAccount)
        {
            CharacterPrefabUI row = Instantiate(characterPrefab, characterList);
            row.SetPlayerInfo(playerData);
            row.MarkAsSelectedOnCreation();
        }
    }
}
