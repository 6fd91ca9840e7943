/*
 * Handles a player's death and recovery over the network. Start subscribes to the sibling
 * PlayerStats died event; on death the server opens the dead window once, and a client RPC shows
 * the dead screen only on the owning, non-server client. The player can retreat to the nearest
 * respawn point at half health or, after SetRevive stores a reviver, be moved to the reviver and
 * restored to full health after a one-second delay. Both paths clear the dead flag and enemy
 * aggro.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;

public partial class DeadManager : NetworkBehaviour
{
    Player player;
    public Player reviversPlayer;
    public PlayerClass reviversClass;
    public Skill reviveSkill;

    private PlayerStats ownPlayerStats;

    private List<RespwnPoint> spawnPoints = new List<RespwnPoint>();

    public GameObject deadScreen;
    public bool deadWindowActive;

    /// <summary>
    /// The server resets the guard once health is above zero, so a later death can open the window
    /// again.
    /// </summary>
    public void Update()
    {
        if (!IsServer)
            return;

        if (ownPlayerStats.currentHealth.Value > 0)
        {
            deadWindowActive = false;
        }
    }

    /// <summary>
    /// deadWindowActive keeps repeated died events from sending more than one RPC per death.
    /// </summary>
    public void OpenDeadWindow(CharacterStatsBaseClass characterStatsBaseClass)
    {
        if (deadWindowActive)
            return;
        deadWindowActive = true;
        CreateDeadWindowClientRpc(player.characterStatsBaseClass.BaseClassID);
    }

    public void Start()
    {
        player = GetComponent<Player>();
        ownPlayerStats = GetComponent<PlayerStats>();
        ownPlayerStats.died += OpenDeadWindow;
    }

    /// <summary>
    /// Unsubscribes so the died event no longer calls into this destroyed component.
    /// </summary>
    public override void OnDestroy()
    {
        if (ownPlayerStats != null && ownPlayerStats.died != null)
        {
            ownPlayerStats.died -= OpenDeadWindow;
        }
    }

    [ClientRpc]
    public void CreateDeadWindowClientRpc(int playerID)
    {
        // The RPC reaches every client's copy of this object; only the matching player's owning
        // client, and not a server instance, creates the screen.
        if(playerID != player.characterStatsBaseClass.BaseClassID)
        {
            return;
        }

        if (IsServer || !IsOwner)
        {
            return;
        }

        deadWindow = Instantiate(deadScreen, GetComponentInChildren<Canvas>().transform);
    }

    public void SetRevive(Player reviversPlayer, PlayerClass playerClass, Skill reviveSkill)
    {
        this.reviversPlayer = reviversPlayer;
        reviversClass = playerClass;
        this.reviveSkill = reviveSkill;

        SetReviveButtonInteractableClientRpc(GetComponent<Player>().characterStatsBaseClass.BaseClassID, reviversPlayer.characterStatsBaseClass.BaseClassID, reviversClass);
    }

    [ServerRpc]
    public void RetreatServerRpc()
    {
        if (!ownPlayerStats.GetIsDeadBool())
        {
            return;
        }

        // Respawn points are looked up on the first retreat and cached.
        if(spawnPoints.Count == 0)
        {
            spawnPoints = FindObjectsOfType<RespwnPoint>().ToList();
        }

        RespwnPoint closestPoint = null;
        float checkDistance = 100000;
        Vector3 playerPosition = ownPlayerStats.GetPlayerMovement().transform.position;
        foreach (RespwnPoint point in spawnPoints)
        {
            float distance = Vector3.Distance(playerPosition, point.transform.position);
            if(distance < checkDistance)
            {
                checkDistance = distance;
                closestPoint = point;
            }
        }


        ChangePositionClientRpc(ownPlayerStats.GetPlayer().characterStatsBaseClass.BaseClassID, closestPoint.transform.position);
        // Half of max HP, truncated: a max HP of 301 gives 150.
        ownPlayerStats.SetHealth((int)(0.5f * ownPlayerStats.GetMaxHP()));
        ownPlayerStats.SetDeadBool(false);
        ownPlayerStats.ClearAggroOnEnemies();
    }

    [ClientRpc]
    public void ChangePositionClientRpc(int playerID, Vector3 position)
    {
        Player player = Utility.FindPlayerScriptByID(playerID);
        // The CharacterController is disabled while moving, since an enabled controller can
        // override a direct transform change.
        player.GetComponentInChildren<CharacterController>().enabled = false;
        player.GetComponentInChildren<PlayerMovement>().transform.position = position;
        player.GetComponentInChildren<CharacterController>().enabled = true;
    }

    [ServerRpc]
    public void ReviveServerRpc()
    {
        if (reviversPlayer == null || reviversPlayer.GetComponent<PlayerStats>().GetIsDeadBool()) // if reviver player leaves/dies
        {
            return;
        }

        ChangePositionClientRpc(ownPlayerStats.GetPlayer().characterStatsBaseClass.BaseClassID, reviversPlayer.GetComponentInChildren<PlayerMovement>().transform.position);

        // The delay gives clients time to apply the move before health and the dead flag are
        // restored.
        StartCoroutine(WaitTillAtNewPosition());
    }

    public IEnumerator WaitTillAtNewPosition()
    {
        yield return new WaitForSeconds(1.0f);
        ownPlayerStats.SetHealth(ownPlayerStats.GetMaxHP());
        ownPlayerStats.SetDeadBool(false);
        ownPlayerStats.ClearAggroOnEnemies();
    }
}
