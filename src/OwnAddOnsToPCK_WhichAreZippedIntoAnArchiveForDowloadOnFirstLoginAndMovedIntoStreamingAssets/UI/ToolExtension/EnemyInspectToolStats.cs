/*
 * Refreshes an enemy inspection window every frame once SetEnemy has supplied the enemy. Name,
 * level, type, health with a percentage, damage modifiers and incoming DPS are read straight from
 * the enemy. The viewer's own DPS and aggro are requested from the server each frame and written
 * back through InspectingManager's client RPC.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyInspectToolStats : Unity.Netcode.NetworkBehaviour
{
    public Enemy enemy;
    public Text enemyName;
    public Text enemyLevel;
    public Text enemyType;
    public Text enemyHealth;
    public Text enemyOutgoingDamage;
    public Text enemyIncomingDamage;
    public Text enemyIncomingDpsPerSecond;
    public Text enemyOwnDpsPerSecond;
    public Text enemyOwnAggroPoints;
    public InspectingManager inspectingManager;

    public bool init;
    
    /// <summary>
    /// Also finds the InspectingManager above this window, which Update needs for the stats
    /// request. Until this runs, Update does nothing.
    /// </summary>
    public void SetEnemy(Enemy enemy)
    {
        inspectingManager = GetComponentInParent<InspectingManager>();
        this.enemy = enemy;
        init = true;
    }

    private void Update()
    {
        if (!init)
        {
            return;
        }
            
        enemyName.text = "Target-name: " + enemy.statsSO.TargetName;
        
        enemyLevel.text = "Level: " + enemy.statsSO.EnemyLevel;
        
        enemyType.text = "Enemy-Type: " + enemy.statsSO.enemyType;
        
        enemyHealth.text = $"Enemy-Health: {enemy.currentHealth.Value}/{enemy.maxHealth.Value} - {Mathf.RoundToInt((enemy.currentHealth.Value / enemy.maxHealth.Value) * 100f)}%";
        
        enemyOutgoingDamage.text = $"Enemy-Outgoing-Damage: {enemy.outgoingDamage.Value}%";
        
        enemyIncomingDamage.text = $"Enemy-Incoming-Damage: {enemy.incomingDamage.Value}%";
        
        enemyIncomingDpsPerSecond.text = $"Incoming Damage per Second: " + enemy.incomingDps.Value;
        

        inspectingManager.RequestEnemyOwnStatsServerRpc(inspectingManager.ownPlayer.characterStatsBaseClass.BaseClassID);
    }
}
