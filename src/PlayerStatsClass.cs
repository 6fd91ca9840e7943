using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;

[System.Serializable]
public struct SkillBuffMultiplier
{
    public int SkillID { get; private set; }
    public float Multiplier { get; private set; }
    public string ID { get; private set; }

    public SkillBuffMultiplier(int skillID, float multiplier, string id)
    {
        SkillID = skillID;
        Multiplier = multiplier;
        ID = id;
    }
}
[System.Serializable]
public class SkillParameters
{
    public Skill skill { get; set; }
    public float baseMultiplier { get; set; }
    public float BaseCritChance { get; set; }
    public float MaxBonusMultiplier { get; set; }

    public SkillParameters(Skill skill, float damageMultiplier = 1, float baseCritChance = 0, float maxBonusMultiplier = 1)
    {
        this.skill = skill;
        this.baseMultiplier = damageMultiplier;
        this.BaseCritChance = baseCritChance;
        this.MaxBonusMultiplier = maxBonusMultiplier;
    }
}

public abstract class PlayerStatsClass : NetworkBehaviour
{
    protected PlayerEffectManager effectManager;
    protected PlayerStats playerStats;
    protected PlayerLevel playerLevel;

    /// <summary>
    /// This is not a NetworkVariable. The buff RPCs below keep the server and client copies in
    /// step.
    /// </summary>
    protected List<SkillBuffMultiplier> activeSkillBuffMultipliers = new List<SkillBuffMultiplier>();

    private NetworkVariable<float> globalClassDamageMultiplier = new NetworkVariable<float>(1.0f);
    private NetworkVariable<float> globalClassHealingMultiplier = new NetworkVariable<float>(1.0f);

    public abstract string GetSkillEffect(Skill assignedSkill);
    public abstract SkillParameters GetSkillParameters(Skill assignedSkill);

    public event HitCrit hitCritical;

    /// <summary>
    /// Subclasses overriding Start must call base. Otherwise playerStats and the other components
    /// stay null for every calculation here.
    /// </summary>
    protected virtual void Start()
    {
        playerStats = GetComponent<PlayerStats>();
        playerLevel = GetComponent<PlayerLevel>();
        effectManager = GetComponentInChildren<PlayerEffectManager>();
    }

    protected void OnHitCritical(Skill skill, int playerID, CharacterStatsBaseClass target)
    {
        hitCritical?.Invoke(skill, playerID, target);
    }

    // Function to get the skill damage
    public float GetSkillDamage(Skill assignedSkill)
    {
        return CalculateEffects(GetSkillParameters(assignedSkill));
    }

    public float GetSkillDamageTooltip(Skill assignedSkill)
    {
        return CalculateDamageForToolTip(GetSkillParameters(assignedSkill));
    }

    public float CalculateEffects(SkillParameters skillParams, bool isHealing = false)
    {
        // The float Random.Range includes both ends. A hit crits when the roll is below player
        // crit chance plus skill crit chance, so a combined chance above 1 always crits and 0
        // never does.
        float critChance = UnityEngine.Random.Range(0f, 1f);
        float outputValue = 0f;

        float skillBuffMultiplier = GetSkillBuffMultiplier(skillParams.skill.SkillID);

        if (!isHealing)
        {
            // Crit calculation
            float overallCritChance = playerStats.GetCritChance() + skillParams.BaseCritChance;
            if (critChance < overallCritChance)
            {
                // Outgoing damage is a percent. With damage 20, outgoing 150, base 1.2, crit
                // multiplier 2 and the rest at 1, the result is Ceil(20*2*1.5*1.2) = 72; without
                // the crit it is 36.
                outputValue = Mathf.Ceil(playerStats.GetDamage() * playerStats.GetCritMulti() * (playerStats.GetOutgoingDamage() / 100) * skillParams.baseMultiplier * skillParams.MaxBonusMultiplier * skillBuffMultiplier * globalClassDamageMultiplier.Value);
                OnHitCritical(skillParams.skill, playerStats.BaseClassID, GetComponent<TargetSelection>().GetSelectedObject());
            }
            else
            {
                outputValue = Mathf.Ceil(playerStats.GetDamage() * (playerStats.GetOutgoingDamage() / 100) * skillParams.baseMultiplier * skillParams.MaxBonusMultiplier * skillBuffMultiplier * globalClassDamageMultiplier.Value);
            }
        }
        else
        {
            // Healing calculation
            float overallCritChance = playerStats.GetCritChance() + skillParams.BaseCritChance;
            if (critChance < overallCritChance)
            {
                // Healing ignores the outgoing damage percent and uses the healing global
                // multiplier instead.
                outputValue = Mathf.Ceil(playerStats.GetHeal() * playerStats.GetCritMulti() * skillParams.baseMultiplier * skillParams.MaxBonusMultiplier * skillBuffMultiplier * globalClassHealingMultiplier.Value);
                // With nothing selected, the crit event reports this player as the target.
                if (GetComponent<TargetSelection>().GetSelectedObject() != null) { OnHitCritical(skillParams.skill, playerStats.BaseClassID, GetComponent<TargetSelection>().GetSelectedObject()); }
                else { OnHitCritical(skillParams.skill, playerStats.BaseClassID, playerStats); }
            }
            else
            {
                outputValue = Mathf.Ceil(playerStats.GetHeal() * skillParams.baseMultiplier * skillParams.MaxBonusMultiplier * skillBuffMultiplier * globalClassHealingMultiplier.Value);
            }

        }

        return outputValue;
    }

    /// <summary>
    /// Uses the same formulas without the crit roll or event, so the tooltip always shows the
    /// non-crit value.
    /// </summary>
    public float CalculateDamageForToolTip(SkillParameters skillParams, bool isHealing = false)
    {
        float skillBuffMultiplier = GetSkillBuffMultiplier(skillParams.skill.SkillID);
        if (isHealing)
        {
            return Mathf.Ceil(playerStats.GetHeal() * skillParams.baseMultiplier * skillParams.MaxBonusMultiplier * skillBuffMultiplier * globalClassHealingMultiplier.Value);
        }
        else
        {
            return Mathf.Ceil((playerStats.GetDamage() * (playerStats.GetOutgoingDamage() / 100)) * skillParams.baseMultiplier * skillParams.MaxBonusMultiplier * skillBuffMultiplier * globalClassDamageMultiplier.Value);
        }
    }

    /// <summary>
    /// Adds the buff on the calling side, then the RPC adds it on remote clients. The client
    /// handler skips servers and hosts, so a host does not add it twice. Duplicate IDs are not
    /// rejected.
    /// </summary>
    public void ApplySkillBuff(int skillID, float multiplier, string id)
    {
        // Apply the buff for all players (including the current one)
        activeSkillBuffMultipliers.Add(new SkillBuffMultiplier(skillID, multiplier, id));

        // Send the buff to the clients using ClientRpc
        ApplySkillBuffClientRpc(skillID, multiplier, id, playerStats.BaseClassID);
    }

    [ClientRpc]
    public void ApplySkillBuffClientRpc(int skillID, float multiplier, string id, int entityID)
    {
        // Ensure that the network is active, on a client only (the server changed its list already)
        if (NetworkManager != null && NetworkManager.IsListening && !NetworkManager.IsServer)
        {
            // Check if the current entity is the one for which the buff is intended
            if (entityID == playerStats.BaseClassID)
            {
                // Add the skill buff with the provided ID to the list
                activeSkillBuffMultipliers.Add(new SkillBuffMultiplier(skillID, multiplier, id));
            }
        }
    }

    /// <summary>
    /// Removes only the first buff with this ID, and notifies clients only when one was found. A
    /// buff whose fields all equal their defaults counts as not found.
    /// </summary>
    public void RemoveSkillBuff(string id)
    {
        // Find the skill buff with the specified ID
        var existingBuff = activeSkillBuffMultipliers.FirstOrDefault(b => b.ID == id);

        // Check if there is an existing buff with the specified ID
        if (!existingBuff.Equals(default(SkillBuffMultiplier)))
        {
            // Remove the buff if found
            activeSkillBuffMultipliers.Remove(existingBuff);

            // Send the RemoveSkillBuff action to the clients using ClientRpc
            RemoveSkillBuffClientRpc(id, playerStats.BaseClassID);
        }
    }

    [ClientRpc]
    public void RemoveSkillBuffClientRpc(string id, int entityID)
    {
        // Ensure that the network is active, on a client only (the server changed its list already)
        if (NetworkManager != null && NetworkManager.IsListening && !NetworkManager.IsServer)
        {
            // Check if the current entity is the one for which the buff is intended
            if (entityID == playerStats.BaseClassID)
            {
                // Find the skill buff with the specified ID
                var existingBuff = activeSkillBuffMultipliers.FirstOrDefault(b => b.ID == id);

                // Check if there is an existing buff with the specified ID
                if (!existingBuff.Equals(default(SkillBuffMultiplier)))
                {
                    // Remove the buff if found
                    activeSkillBuffMultipliers.Remove(existingBuff);
                }
            }
        }
    }

    /// <summary>
    /// Buffs for the same skill multiply: 1.5 and 1.2 give 1.8. With no buffs the result is 1.
    /// </summary>
    public float GetSkillBuffMultiplier(int skillID)
    {
        float totalMultiplier = 1f;

        // Iterate through active skill buffs and calculate the total multiplier
        foreach (var buffMultiplier in activeSkillBuffMultipliers.Where(b => b.SkillID == skillID))
        {
            totalMultiplier *= buffMultiplier.Multiplier;
        }

        return totalMultiplier;
    }
}
