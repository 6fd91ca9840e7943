// Stand-in for the Firebase Realtime Database the game used: each account and each character is a JSON file in a data folder.
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class DatabaseManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the last DatabaseManager to wake replaces any earlier one.
    /// </summary>
    public static DatabaseManager instance;
    /// <summary>
    /// A relative path, so the File and Directory calls resolve it against the process's current
    /// directory.
    /// </summary>
    public static string dataFolder = "data/"; // set by the host

    private void Awake()
    {
        instance = this;
    }

    public void GetPlayerData(string playerName, string accountName, Action<PlayerData> callback)
    {
        // A name the account does not list gets null even if its file exists; GetAccountData never
        // returns null, so an unknown account simply lists no names.
        if (!GetAccountData(accountName).playerNames.Contains(playerName))
        {
            callback(null);
            return;
        }
        // The callback runs before this method returns, and it receives null when a listed
        // player's file is absent.
        callback(Read<PlayerData>(PlayerPath(playerName)));
    }

    public void CreateOrUpdateUser(PlayerData playerData)
    {
        Write(PlayerPath(playerData.playerName), playerData);
    }

    public bool IsPlayerNameTaken(string playerName)
    {
        // True for any existing player file, whichever account lists it, since all player files
        // share one folder.
        return File.Exists(PlayerPath(playerName));
    }

    public void DeletePlayer(string playerName)
    {
        File.Delete(PlayerPath(playerName));
    }

    public AccountData GetAccountData(string accountName)
    {
        // A missing account file yields a new AccountData with 4 slots and no names.
        return Read<AccountData>(Path.Combine(dataFolder, "accounts", accountName + ".json")) ?? new AccountData();
    }

    public void SaveAccountData(string accountName, AccountData accountData)
    {
        Write(Path.Combine(dataFolder, "accounts", accountName + ".json"), accountData);
    }

    private string PlayerPath(string playerName)
    {
        return Path.Combine(dataFolder, "players", playerName + ".json");
    }

    private T Read<T>(string path) where T : class
    {
        // Returns null for a missing file rather than throwing.
        return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : null;
    }

    private void Write(string path, object data)
    {
        // Creates the accounts or players folder on the first write; WriteAllText then replaces
        // any existing file.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented));
    }
}
