/*
 * Tracks a networked player's level, experience and trait points, and saves them to the player's
 * stored data. Every counter is a NetworkVariable that only the server writes and every peer
 * reads. Experience goes through AddXP or AddXPServerRpc, which call LevelUp once for each
 * threshold crossed. LevelUp carries over the excess, raises the level, recomputes the next
 * threshold, refreshes stats and heals, grants trait points, and saves. Level changes go out to
 * listeners through playerLevelChanged, both on the server and, via a ClientRpc, on clients.
 */
using System;
using UnityEngine;
using Unity.Netcode;

public class PlayerLevel : NetworkBehaviour
{
    /// <summary>
    /// The highest level; once it is reached, experience is held at zero.
    /// </summary>
    public const int levelCap = 10;


    public NetworkVariable<int> currentLevel = new NetworkVariable<int>(1, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> currentXP = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    /// <summary>
    /// Stays 0 until the server runs Start or LoadPlayerData, then reaches clients through
    /// synchronisation.
    /// </summary>
    public NetworkVariable<float> xpToNextLevel = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> totalTraitPoints = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> availableTraitPoints = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    private PlayerStats playerStats;
    private Player player;

    public int GetCurrentLevel() { return currentLevel.Value; }
    public int GetCurrentXP() { return (int)currentXP.Value; }
    public int GetTotalTraitPoints() {  return totalTraitPoints.Value; }
    public int GetAvailableTraitPoints() {  return availableTraitPoints.Value; }

    /// <summary>
    /// Raises both the total and the spendable trait points by the same amount, then persists them.
    /// </summary>
    [ServerRpc]
    public void AddTraitpointsServerRpc(int amount)
    {
        totalTraitPoints.Value += amount;
        availableTraitPoints.Value += amount;
        SaveData();
    }



    public int GetLevelCap() { return levelCap; }
    public float GetXpToNextLevel() { return xpToNextLevel.Value; }

    /// <summary>
    /// Listeners receive the owning client's id, not the new level.
    /// </summary>
    public System.Action<int> playerLevelChanged;

    /// <summary>
    /// Changes only the spendable count; the total is untouched and nothing is saved.
    /// </summary>
    public void IncreaseTraitPoints(int amount) => availableTraitPoints.Value += amount;

    // Start is called before the first frame update
    void Start()
    {
        playerStats = GetComponent<PlayerStats>();
        player = GetComponent<Player>();

        // Only the server computes the threshold; clients get the synced value.
        if (!IsServer)
        {
            return;
        }

        xpToNextLevel.Value = CalculateXPForNextLevel(currentLevel.Value);
    }

    /// <summary>
    /// Copies the counters into the Player component's data record, then passes that record to the
    /// database. Experience is truncated, so 49.7 is stored as 49.
    /// </summary>
    public void SaveData()
    {
        GetComponent<Player>().playerData.playerLevel = currentLevel.Value;
        GetComponent<Player>().playerData.currentXP = (int)currentXP.Value;
        GetComponent<Player>().playerData.totalTraitPoints = totalTraitPoints.Value;
        GetComponent<Player>().playerData.availableTraitPoints = availableTraitPoints.Value;
        DatabaseManager.instance.CreateOrUpdateUser(GetComponent<Player>().playerData);
    }

    public void LoadPlayerData()
    {
        // The level is restored first so that the threshold on the last line is computed from the
        // loaded level.
        currentLevel.Value = GetComponent<Player>().playerData.playerLevel;
        currentXP.Value = GetComponent<Player>().playerData.currentXP;
        totalTraitPoints.Value = GetComponent<Player>().playerData.totalTraitPoints;
        availableTraitPoints.Value = GetComponent<Player>().playerData.availableTraitPoints;
        xpToNextLevel.Value = CalculateXPForNextLevel(currentLevel.Value);

    }

    /// <summary>
    /// Same logic as AddXP, but the owner calls it on the server. At or above the cap, the
    /// experience is discarded and nothing is saved.
    /// </summary>
    [ServerRpc]
    public void AddXPServerRpc(float xpAmount)
    {
        if (currentLevel.Value >= levelCap)
        {
            currentXP.Value = 0;
            currentLevel.Value = levelCap;
            return;
        }

        currentXP.Value += xpAmount;

        // Loops so that a large gain can cross several levels. From level 1 with 0 XP, adding 150
        // makes 150 ≥ 100, so LevelUp leaves 50 XP at level 2 with a threshold of about 282.8, and
        // the loop stops.
        while (currentXP.Value >= xpToNextLevel.Value)
        {
            LevelUp();
            if (currentLevel.Value >= levelCap)
            {
                currentXP.Value = 0;
                currentLevel.Value = levelCap;
                return;
            }
        }
        SaveData();
    }


    /// <summary>
    /// Server-side path with no RPC, used when the caller already runs on the server.
    /// </summary>
    public void AddXP(float xpAmount)
    {
        if (currentLevel.Value >= levelCap)
        {
            currentXP.Value = 0;
            currentLevel.Value = levelCap;
            return;
        }

        currentXP.Value += xpAmount;

        while (currentXP.Value >= xpToNextLevel.Value)
        {
            LevelUp();
            if (currentLevel.Value >= levelCap)
            {
                currentXP.Value = 0;
                currentLevel.Value = levelCap;
                return;
            }
        }
        SaveData();
    }

    private void Update()
    {
        // Each press of T by the owner asks the server for 50 trait points.
        if (IsOwner && Input.GetKeyDown(KeyCode.T))
        {
            AddTraitpointsServerRpc(50);
        }
    }

    public void LevelUp()
    {
        // Subtracts the threshold instead of zeroing, so excess experience carries into the next
        // level.
        currentXP.Value -= xpToNextLevel.Value;
        currentLevel.Value += 1;
        SendLevelUpEventToClientRpc((int)OwnerClientId);
        playerLevelChanged?.Invoke((int)OwnerClientId); // the dedicated server runs no ClientRpc: its skill manager listens here
        xpToNextLevel.Value = CalculateXPForNextLevel(currentLevel.Value);
        playerStats.UpdateLevel(); // the new level's max health, before the heal
        playerStats.UpdateStatValues();
        playerStats.RestoreHealth(playerStats.GetMaxHP(), playerStats);
        // Each level up to the cap grants one spendable and one total trait point.
        if (currentLevel.Value <= levelCap)
        {
            availableTraitPoints.Value++;
            totalTraitPoints.Value++;
        }
        else if ((currentLevel.Value - levelCap) % 2 == 0)
        {
            availableTraitPoints.Value++;
            totalTraitPoints.Value++;
        }

        XPBar xpbar = GetComponentInChildren<XPBar>();

        if (xpbar != null) 
        {
            xpbar.UpdateXpUI();
        }

        // Reaching the cap zeroes experience, matching the early return in AddXP.
        if (currentLevel.Value == levelCap)
        {
            currentXP.Value = 0;
        }
        SaveData();
    }

    public void Null(int id)
    {
        
    }


    [ClientRpc]
    public void SendLevelUpEventToClientRpc(int id)
    {
        if(id != (int)OwnerClientId)
        {
            return;
        }
        // Subscribing Null keeps the delegate non-null before it is invoked directly on the next
        // line.
        playerLevelChanged += Null;
        playerLevelChanged(id);


    }



    /// <summary>
    /// 100 × level^1.5; level 1 needs 100, level 4 needs 800.
    /// </summary>
    public float CalculateXPForNextLevel(int currentLevel)
    {
        return 100 * Mathf.Pow(currentLevel, 1.5f);
    }
}
