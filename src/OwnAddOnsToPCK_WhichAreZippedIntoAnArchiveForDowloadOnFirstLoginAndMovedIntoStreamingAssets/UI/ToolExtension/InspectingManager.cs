/*
 * Lets the owning player press H to inspect the selected target, which is sorted into player, NPC
 * or enemy by component; only the enemy path does any work. Opening an enemy reuses an
 * EnemyInspectToolStats already under this object, or else instantiates the enemy window under the
 * child Canvas, and then tells the server which enemy by BaseClassID. The server keeps its own
 * enemyToInspect, computes the requester's DPS and aggro against it, and broadcasts the result.
 * Only the requesting player's owning client applies the reply.
 */
using Unity.Netcode;
using UnityEngine;

public class InspectingManager : NetworkBehaviour
{
    private TargetSelection targetSelection;

    public GameObject enemyWindow;
    public GameObject npcWindow;
    public GameObject playerWindow;

    public Player ownPlayer;

    public EnemyInspectToolStats inspectEnemy;

    public Enemy enemyToInspect;

    public void Awake()
    {
        targetSelection = GetComponent<TargetSelection>();
        ownPlayer = GetComponent<Player>();
    }

    public void Update()
    {
        if (!IsOwner)
        {
            return;
        }
        
        if (Input.GetKeyDown(KeyCode.H))
        {
            DecideIfPlayerOrEnemyOrNPC();
        }
    }

    public void DecideIfPlayerOrEnemyOrNPC()
    {
        if (targetSelection.GetSelectedObject() == null)
        {
            return;
        }

        // The order matters: Player and NPC are searched up the parent chain, but Enemy only on
        // the selected object itself.
        if (targetSelection.GetSelectedObject().GetComponentInParent<Player>())
        {
            OpenPlayerPanel(targetSelection.GetSelectedObject().GetComponentInParent<Player>());
        }
        else if (targetSelection.GetSelectedObject().GetComponentInParent<NPC>())
        {
            OpenNpcPanel(targetSelection.GetSelectedObject().GetComponentInParent<NPC>());
        }
        else if (targetSelection.GetSelectedObject().GetComponent<Enemy>())
        {
            OpenEnemyPanel(targetSelection.GetSelectedObject().GetComponent<Enemy>());
        }
    }
    
    public void OpenPlayerPanel(Player player)
    {
        
    }
    
    public void OpenEnemyPanel(Enemy enemy)
    {
        inspectEnemy = GetComponentInChildren<EnemyInspectToolStats>();
        if(inspectEnemy != null)
        {
            inspectEnemy.SetEnemy(enemy);
            // The server resolves the enemy again from its ID, because only the int crosses the
            // RPC.
            SetEnemyServerRpc(enemy.BaseClassID);
            enemyToInspect = enemy;
        }
        else
        {
            var window = OpenPanel(enemyWindow);
            inspectEnemy = window.GetComponentInChildren<EnemyInspectToolStats>();
            inspectEnemy.SetEnemy(enemy);
            SetEnemyServerRpc(enemy.BaseClassID);
            enemyToInspect = enemy;
        }
    }
    
    [ServerRpc(RequireOwnership = false)]
    public void SetEnemyServerRpc(int enemyID)
    {
        enemyToInspect = GetEnemy(enemyID);
    }

    public Enemy GetEnemy(int enemyID)
    {
        // Scans every Enemy in the scene and returns the first whose ID matches, or null if there
        // is none.
        var enemies = FindObjectsOfType<Enemy>();

        foreach (var enemy in enemies)
        {
            if (enemy.BaseClassID == enemyID)
            {
                return enemy;
            }
        }

        return null;
    }

    public void OpenNpcPanel(NPC npc)
    {
        
    }

    
    public GameObject OpenPanel(GameObject panelPrefab)
    {
        return Instantiate(panelPrefab, GetComponentInChildren<Canvas>().transform);
    }

    [ServerRpc(RequireOwnership = false)]
    public void RequestEnemyOwnStatsServerRpc(int playerID)
    {
        if (enemyToInspect == null)
        {
            return;
        }
        
        var character = Utility.FindCharacterStatsBaseClassByID(playerID);
        if (character == null)
        {
            return;
        }
        
        float dps;
        
        if (enemyToInspect.doneDamage.ContainsKey(character))
        {
            // DPS is the damage this character has done divided by the fight duration, rounded to
            // one decimal place: 250 over 20 gives 12.5.
            dps = (float)System.Math.Round(((double)enemyToInspect.doneDamage[character] /
                                        (double)enemyToInspect.fightDuration.Value), 1);
        }
        else
        {
            dps = 0;
        }

        float aggroPoints;
        
        if (enemyToInspect.AggroComponent.aggroPoints.ContainsKey(character))
        {
            aggroPoints = enemyToInspect.AggroComponent.aggroPoints[character];
        }
        else
        {
            aggroPoints = 0;
        }
        
        // A ClientRpc reaches every client, so the player ID travels with it for filtering.
        UpdateEnemyOwnStatsClientRpc(playerID, dps, aggroPoints);
    }

    [ClientRpc]
    public void UpdateEnemyOwnStatsClientRpc(int playerID, float ownDps, float ownAggroPoints)
    {
        // Every client's copy of this object receives the broadcast; only the owning client's copy
        // for the requesting player writes the text.
        if (playerID != ownPlayer.characterStatsBaseClass.BaseClassID || !IsClient || !IsOwner)
        {
            return;
        }
        
        inspectEnemy.enemyOwnDpsPerSecond.text = ("Own DPS per Second: " + ownDps);
        
        inspectEnemy.enemyOwnAggroPoints.text = ("Own Aggro Points: " + Mathf.RoundToInt(ownAggroPoints));
    }
}
