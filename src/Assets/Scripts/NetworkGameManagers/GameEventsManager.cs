/*
 * Singleton hub that raises quest-related game events on the server and mirrors them to clients
 * over Netcode RPCs. Awake registers the first instance and gathers every QuestPoint in the scene,
 * inactive ones included. Enemy deaths and NPC conversations each fire a local C# event first,
 * then a ClientRpc that carries only IDs and strings, so clients can raise the same event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

public partial class GameEventsManager : NetworkBehaviour
{
    public static GameEventsManager Instance;
    public List<QuestPoint> questPoints = new List<QuestPoint>();

    public event enemyDied onEnemyDead;
    public event npcTalk onInteractWithNPC;

    private void Awake()
    {
        // A second instance removes only this component, not its GameObject, and skips gathering
        // quest points.
        if (Instance != null)
        {
            Destroy(this);
            return;
        }
        Instance = this;

        QuestPoint[] questPointsInScene = FindObjectsOfType<QuestPoint>(true);
        foreach (QuestPoint questPoint in questPointsInScene)
        {
            if (!questPoints.Contains(questPoint))
            {
                questPoints.Add(questPoint);
            }
        }
    }
    #region enemy dies
    public void EnemyDied(List<CharacterStatsBaseClass> players, EnemyStatsSO enemyStatsSO)
    {
        // Players are reduced to their integer IDs because RPC parameters must be serializable
        // values.
        int[] playerIDs = players.Select(p => p.BaseClassID).ToArray();
        onEnemyDead?.Invoke(players, enemyStatsSO.areas, enemyStatsSO.enemyType, enemyStatsSO.TargetName, enemyStatsSO.entityID);
        EnemyDiedClientRpc(playerIDs, enemyStatsSO.areas, enemyStatsSO.enemyType, enemyStatsSO.TargetName, enemyStatsSO.entityID);
    }


    #endregion
    #region talkToNpc
    [ServerRpc(RequireOwnership = false)]
    public void NPCTalkedToServerRpc(int playerID, int entityID, string questID, ServerRpcParams serverRpcParams = default)
    {
        // The request is dropped unless Utility.IsSentByPlayer accepts the RPC sender for this
        // playerID.
        if (!Utility.IsSentByPlayer(serverRpcParams, playerID))
        {
            return;
        }
        onInteractWithNPC(Utility.FindCharacterStatsBaseClassByID(playerID), entityID, questID);

        NPCTalkedToClientRpc(playerID, entityID, questID);
    }
    /// <summary>
    /// This entry point has no sender check and is meant for calls that don't arrive through an
    /// RPC.
    /// </summary>
    public void NPCTalkedTo(CharacterStatsBaseClass player, int entityID, string questID)
    {
        onInteractWithNPC(player, entityID, questID);
        NPCTalkedToClientRpc(player.BaseClassID, entityID, questID);
    }

    [ClientRpc(RequireOwnership = false)]
    public void NPCTalkedToClientRpc(int playerID, int entityID, FixedString128Bytes questID)
    {
        onInteractWithNPC(Utility.FindCharacterStatsBaseClassByID(playerID), entityID, questID.ToString());
    }
    #endregion
}
