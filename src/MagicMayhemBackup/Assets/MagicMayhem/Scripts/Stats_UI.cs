/*
 * Rewrites the character sheet labels every frame from the PlayerStats and Player found on parent
 * objects in Start. Crit chance is stored as a fraction and shown times 100, so 0.05 reads 5%. The
 * other percentages are rounded to two decimals and shown as stored.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Stats : MonoBehaviour
{

    public Text characterName;
    public Text health;
    public Text OutgoingDamage;
    public Text IncomingDamage;
    public Text CritChance;
    public Text CritMultiplier;
    public Text IncomingHealing;


    PlayerStats playerStats;
    Player player;
    void Start()
    {
        playerStats = GetComponentInParent<PlayerStats>();
        player = GetComponentInParent<Player>();
    }


    void Update()
    {
        characterName.text = player.characterStatsBaseClass.characterName ?? "";

        health.text = $" Health: {playerStats.GetCurrentHp()} / {playerStats.GetMaxHP()}";
        OutgoingDamage.text = $"Outgoing Damage: {Math.Round(playerStats.GetOutgoingDamage(),2)}%";
        IncomingDamage.text = $"Incoming Damage: {Math.Round(playerStats.GetIncomingDamage(), 2)}%";
        CritChance.text = $"Critical Chance: {Math.Round(playerStats.GetCritChance()*100, 2)}%";
        // The multiplier is printed unrounded.
        CritMultiplier.text = $"Critical Multiplier: x{playerStats.GetCritMulti()}";
        IncomingHealing.text = $"Incoming Healing: {Math.Round(playerStats.GetIncomingHealing(),2)}%";
    }

}
