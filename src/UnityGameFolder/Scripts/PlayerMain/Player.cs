/*
 * Networked player component that loads and keeps a character's state once it spawns. On spawn,
 * the owning client sends its account and character names to the server by RPC. Then the server's
 * copy and the owning client run a staged loading coroutine. The server copy fetches PlayerData
 * from the database and loads level, traits, inventory, quests and equipment, while the client
 * only waits and drives the loading bar and screen. Each frame the character name is synced
 * between PlayerData and the stats component, and copper and silver overflow carries upward into
 * silver and gold. A host-owned instance destroys itself.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using Unity.Netcode;
using Unity.Collections;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using TMPro;
using UnityEngine.UI;

using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

public class Player : NetworkBehaviour
{
    /// <summary>
    /// Found in the scene by the owning client at spawn, and given this player as its
    /// back-reference.
    /// </summary>
    private GroupingManager groupingManager;
    
    public delegate void LogIn(Player player);
    /// <summary>
    /// Static, so every Player instance's handler receives the login of every player; OnLogInMethod
    /// filters for its own.
    /// </summary>
    public static event LogIn OnLogIn;

    //Network Variables

    //Name and Acccount info
    public NetworkVariable<FixedString128Bytes> accountName = new NetworkVariable<FixedString128Bytes>();
    public NetworkVariable<FixedString128Bytes> playerName = new NetworkVariable<FixedString128Bytes>();
    public NetworkVariable<Group> currentGroup = new NetworkVariable<Group>();
    
    [Header("Player Information")]
    private NetworkVariable<PlayerClass> playerClass = new NetworkVariable<PlayerClass>();
    public NetworkVariable<Spec> spec = new NetworkVariable<Spec>();

    public PlayerData playerData;
    public CharacterStatsBaseClass characterStatsBaseClass;

    //Loading 
    private bool loading;

    [Header("UI Elements")]
    public Text playerNameText;
    public Image loadingBar;
    public GameObject LoadingScreen;
    public GameObject Traittree;
    public GameObject optionsPanel;

    [Header("Player Stats")] 
    private int gold;
    private int silver;
    private int copper;
    public NetworkVariable<bool> isTeleporting = new NetworkVariable<bool>();
    [Header("InstanceRelated")]
    public Vector3 preInstancePosition;

    public PlayerClass GetPlayerClass()
    {
        return playerClass.Value;
    }
    public void SetPlayerClass(PlayerClass playerClass)
    {
        this.playerClass.Value = playerClass;
    }

    public Spec GetPlayerSpec()
    {
        return spec.Value;
    }
    public void SetPlayerSpec(Spec spec)
    {
        this.spec.Value = spec;
    }

    public int GetGold()
    {
        return gold;
    }
    public int GetSilver()
    {
        return silver;
    }
    public int GetCopper()
    {
        return copper;
    }

    public void SetGold(int amount)
    {
        gold = amount;
    }
    public void SetSilver(int amount)
    {
        silver = amount;
    }
    public void SetCopper(int amount)
    {
        copper = amount;
    }

    public void AddGold(int amount)
    {
        gold += amount;
    }
    public void AddSilver(int amount)
    {
        silver += amount;
    }
    public void AddCopper(int amount)
    {
        copper += amount;
    }
    private void SetGroupingManager()
    {
        groupingManager = FindObjectOfType<GroupingManager>();
        if(groupingManager != null) { groupingManager.playerOnThisClient = this; }
    }
    public override void OnNetworkSpawn()
    {
        // On a host the player owned by the server is removed. Destroy is deferred to the end of
        // the frame, so the rest of this method still runs.
        if (IsOwner && IsServer)
        {
            Destroy(gameObject);
        }

        base.OnNetworkSpawn();

        // Subscribe to all the events
        SubscribeEvents();

        // Keeps the player alive across scene loads.
        DontDestroyOnLoad(gameObject);
        characterStatsBaseClass = GetComponent<CharacterStatsBaseClass>();
        if (IsOwner)
        {
            StartCoroutine(SetCharacterStatsWithDelay());
            SetGroupingManager();
            if (DataManager.instance != null)
            {
                // Names reach the server through an RPC because only the server may write the name
                // NetworkVariables.
                SetAccountAndPlayerNameServerRpc(DataManager.instance.accountName, DataManager.instance.playerName);
            }
        }

        if (characterStatsBaseClass != null)
        {
            // On the owner the RPC has only just been sent, so playerName may still be empty here.
            characterStatsBaseClass.characterName = playerName.Value.ToString();
            // playerDisconnect is static, so each spawned instance adds its own handler to the
            // shared delegate.
            playerDisconnect += DiscoMethod;
            OnLogIn?.Invoke(this);
        }

        // Both the server copy and the owning client run the loader; the role checks inside decide
        // which does each part.
        if (IsServer || IsOwner)
        {
            StartCoroutine(LoadAllData());
        }
    }

    [ServerRpc]
    public void SetAccountAndPlayerNameServerRpc(FixedString128Bytes account, FixedString128Bytes character)
    {
        accountName.Value = account;
        playerName.Value = character;
    }

    public IEnumerator LoadPlayer()
    {
        // Wait until account name and player name are loaded
        yield return new WaitUntil(() => !string.IsNullOrEmpty(accountName.Value.ToString()));
        yield return new WaitUntil(() => !string.IsNullOrEmpty(playerName.Value.ToString()));

        // The coroutine ends right after making this request, so its return alone does not
        // guarantee the callback has run; step 2 therefore waits on playerLevel.
        FindObjectOfType<DatabaseManager>().GetPlayerData(playerName.Value.ToString(), accountName.Value.ToString(), (playerData) =>
        {
            if (playerData != null)
            {
                this.playerData = playerData;
                SetPlayerClass(playerData.playerClass);
            }
            else
            {
                Debug.LogError($"Player data could not be loaded for account: {accountName.Value}, player: {playerName.Value}.");
            }
        });
    }

    public IEnumerator LoadAllData()
    {
        // The flag is never cleared, so a second call on the same instance returns at once.
        if (loading) yield break;
        loading = true;

        if (IsOwner && !IsServer)
        {
            // Initialize loading bar and screen
            loadingBar.fillAmount = 0f;
            LoadingScreen.SetActive(true);
        }

        // Each step increments currentStep before dividing, giving 1/6 ≈ 0.17, then 0.33, and so
        // on up to 6/6 = 1.
        float totalSteps = 6f; // Total number of loading steps, increase by one for every step
        float currentStep = 0f;

        // Step 1: Load player data
        if (IsServer && !IsOwner)
        {
            playerData.playerName = playerName.Value.ToString();
            yield return StartCoroutine(LoadPlayer());
        }
        UpdateLoadingBar(++currentStep / totalSteps);

        // Step 2: Load player level data
        if (IsServer && !IsOwner)
        {
            // A level of zero means the database data has not arrived yet.
            yield return new WaitUntil(() => playerData.playerLevel != 0);
            GetComponent<PlayerLevel>().LoadPlayerData();
        }
        if (!IsServer && IsOwner)
        {
            // The client waits for the server-loaded level to replicate.
            yield return new WaitUntil(() => GetComponent<PlayerLevel>().currentLevel.Value != 0);
        }
        UpdateLoadingBar(++currentStep / totalSteps);

        // Step 3: Load trait data
        if (IsServer && !IsOwner)
        {
            // Ensure traitData is always initialized
            if (playerData.traitData == null || playerData.traitData.traitSaveList == null)
            {
                playerData.traitData = GetTraitData();
            }
            // Call the method to update the database with the new player data
            DatabaseManager.instance.CreateOrUpdateUser(playerData);
        }
        if (IsServer && !IsOwner)
        {
            yield return new WaitUntil(() => playerData.traitData != null);
            yield return new WaitForSeconds(0.1f);

            spec.Value = playerData.playerSpec;
            // Started without yield, so the loader moves on before trait loading finishes.
            StartCoroutine(GetComponentInChildren<TraitPointManager>(true).LoadTraitData());
        }
        // Runs on every instance reaching this step, server or client, with argument 0.
        GetComponentInChildren<TraitPointsInLines>(true).traitsChanged?.Invoke(0);
        UpdateLoadingBar(++currentStep / totalSteps);

        // Step 4: Load inventory and quests
        if (IsServer && !IsOwner)
        {
            GetComponent<InventoryHolder>().LoadPlayerData();
            GetComponent<QuestManagerPlayer>().LoadQuestsFromServer();
        }
        UpdateLoadingBar(++currentStep / totalSteps);

        // Step 5: Load equipment
        if (IsServer && !IsOwner)
        {
            GetComponent<EquipmentManager>().LoadEquipItems();
        }
        UpdateLoadingBar(++currentStep / totalSteps);

        // Step 6: Finalize loading tasks (like UI updates and loading screen)
        yield return new WaitForSeconds(0.3f);
        // The options panel shows for one second, after a 0.3 second pause, before the final step.
        if (IsOwner && !IsServer)
        {
            optionsPanel.SetActive(true);
        }


        yield return new WaitForSeconds(1f);
        if (IsOwner && !IsServer)
        {
            optionsPanel.SetActive(false);
        }
        UpdateLoadingBar(++currentStep / totalSteps);

        // Final UI refresh and hide loading screen
        if (IsOwner && !IsServer)
        {
            // After step 6 progress is already 6/6, so this only restates it before hiding the
            // screen.
            loadingBar.fillAmount = 1f; // Ensure loading bar is full at the end
            LoadingScreen.SetActive(false); // Hide loading screen
        }
    }

    // Helper function to update the loading bar
    private void UpdateLoadingBar(float progress)
    {
        // UI is touched only on the owning client that is not the server.
        if (IsOwner && !IsServer)
        {
            loadingBar.fillAmount = progress;
        }
    }

    public override void OnNetworkDespawn()
    {
        base.OnNetworkDespawn();
        // Reports the stats ID to all playerDisconnect subscribers.
        playerDisconnect?.Invoke(characterStatsBaseClass.BaseClassID);
    }

    /// <summary>
    /// Snapshots the ID and rank of every TraitClass under this player, including inactive ones.
    /// </summary>
    public TraitData GetTraitData()
    {
        List<TraitSaveClass> newTraitSaveList = new List<TraitSaveClass>();

        TraitClass[] allTraits = this.GetComponentsInChildren<TraitClass>(true);
        foreach (TraitClass trait in allTraits)
        {
            newTraitSaveList.Add(new TraitSaveClass(trait.TraitID, trait.traitRank));
        }

        return new TraitData(newTraitSaveList);
    }

    public static Action<int> playerDisconnect;
    public void DiscoMethod(int id)
    {
    }
    private IEnumerator SetCharacterStatsWithDelay()
    {
        // Fixed wait before reading the stats component and name.
        yield return new WaitForSeconds(0.5f); // Adjust delay as necessary
        characterStatsBaseClass = this.GetComponent<CharacterStatsBaseClass>();
        if (characterStatsBaseClass == null)
        {
            Debug.LogError("CharacterStatsBaseClass is still null!");
            yield break;
        }
        characterStatsBaseClass.characterName = playerData.playerName;
    }

    private void SubscribeEvents()
    {
        // Every instance subscribes to the static event, so each login reaches all instances.
        OnLogIn += OnLogInMethod;
    }

    private void OnLogInMethod(Player player)
    {
        // All of the subscribers that have Initialize as thing to do happen here
        if (player != this || !IsOwner) return;

        foreach (EffectScript effect in FindObjectsOfType<EffectScript>())
        {
            effect.Initialize();
        }
    }

    private void Update()
    {
        // When the stats component was null at spawn, OnLogIn was not raised there, so it is
        // raised here once the component is found.
        if (characterStatsBaseClass == null)
        {
            characterStatsBaseClass = GetComponent<CharacterStatsBaseClass>();
            characterStatsBaseClass.characterName = playerData.playerName;
            OnLogIn?.Invoke(this);
        }
        // The server copies the name from stats into playerData, while UpdatePlayerName copies it
        // the other way on the owner.
        if (IsServer && characterStatsBaseClass != null)
        {
            playerData.playerName = characterStatsBaseClass.characterName;
        }

        HandleServer();
        UpdatePlayerName();
        ConvertCurrency();
    }

    private void HandleServer()
    {
        // Repeats the spawn-time host check every frame.
        if (IsServer && IsOwner)
        {
            Destroy(gameObject);
        }
    }

    private void UpdatePlayerName()
    {
        if (IsOwner && characterStatsBaseClass != null)
        {
            characterStatsBaseClass.characterName = playerData.playerName;
            // The label shows the replicated playerName, while the stats component gets
            // playerData.playerName.
            playerNameText.text = playerName.Value.ToString();
        }
    }

    private void ConvertCurrency()
    {
        // Copper is converted first so carried silver can cascade in the same call. Example:
        // copper 250, silver 99 gives silver 101 and copper 50, then gold +1 and silver 1.
        if (copper >= 100)
        {
            int convertedSilver = copper / 100;
            silver += convertedSilver;
            copper %= 100;
        }

        if (silver >= 100)
        {
            int convertedGold = silver / 100;
            gold += convertedGold;
            silver %= 100; 
        }
    }
    public override void OnDestroy()
    {
        // Unsubscribe from the event when the object is destroyed
        UnsubscribeEvents();
    }

    private void UnsubscribeEvents()
    {
        // The event is static, so without this it would keep invoking a destroyed instance.
        OnLogIn -= OnLogInMethod;
    }
}
