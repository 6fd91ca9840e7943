using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Is fired everytime a skillhook is processed
/// </summary>
/// <param name="assignedSkill">Skill that is processed and triggered</param>
/// <param name="player">Player that owns the skill</param>
/// <param name="target">CharacterStatsbase class which is the target</param>
public delegate void SkillHook(Skill assignedSkill, Player player, CharacterStatsBaseClass target);

/// <summary>
/// Is fired everytime a skillhook2 is processed
/// </summary>
/// <param name="assignedSkill">Skill that is processed and triggered</param>
/// <param name="damage">damage that triggered the skill</param>
/// <param name="player">Player that owns the skill</param>
/// <param name="target">CharacterStatsbase class which is the target</param>
public delegate void SkillHook2(Skill assignedSkill, float damage, Player player, CharacterStatsBaseClass target);

/// <summary>
/// Fired whenever a character critically hits another character. 
/// </summary>
/// <param name="skill">The skill that triggered the crit</param>
/// <param name="playerID">The player who owns it</param>
/// <param name="target">Target of the skill</param>
public delegate void HitCrit(Skill skill, int playerID, CharacterStatsBaseClass target);

/// <summary>
/// Fired whenever an induction is completed
/// </summary>
/// <param name="name">Name of the ObjectToInstantiate of the Skill</param>
/// <param name="movingObject">The thing that moves to somewhere</param>
public delegate void InductionCompleted(string name, CharacterStatsBaseClass movingObject);

/// <summary>
/// Fired whenever an enemy is killed
/// </summary>
/// <param name="players">The group the enemy was killed by</param>
/// <param name="areas">The area the enemy was killed in</param>
/// <param name="enemyType">The type the enemy is</param>
/// <param name="enemyName">The name the enemy has</param>
/// <param name="entityID">The id the entity has</param>
public delegate void enemyDied(List<CharacterStatsBaseClass> players, Areas areas, EnemyType enemyType, string enemyName, int entityID);

/// <summary>
///  UI KeyBinds Changed
/// </summary>
public delegate void UIKeyBindsChanged();

/// <summary>
///  Fired whenever an npc is talked to.
/// </summary>
/// <param name="player">The player who talked</param>
/// <param name="entityID">The entity/npc id talked to</param>
/// <param name="questID">QuestId opening the dialoge UI</param>
public delegate void npcTalk(CharacterStatsBaseClass player, int entityID, string questID);
/// <summary>
/// Target comes before source here, unlike the skill hooks, where the player comes before the
/// target.
/// </summary>
public delegate void TookDamage(CharacterStatsBaseClass target, CharacterStatsBaseClass source, float damage);
/// <summary>
/// Carries only an ID, so listeners must look up the character themselves.
/// </summary>
public delegate void HealReceived(int ID);
/// <summary>
/// Like HealReceived, this carries only an ID and no amount.
/// </summary>
public delegate void HealthChanged(int ID);
/// <summary>
/// Accept and decline share one signature, so a single handler can serve both events.
/// </summary>
public delegate void AcceptButtonPressed(int playerID, int whoInvitedID);
public delegate void DeclineButtonPressed(int playerID, int whoInvitedID);
