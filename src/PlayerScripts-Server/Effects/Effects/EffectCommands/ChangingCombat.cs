/*
 * Holds three server-written network integers with percentage changes to the source's incoming
 * damage, outgoing damage and incoming healing. Every client can read them, so GetEffectEffect can
 * build the tooltip on any peer. On destruction, the server subtracts each value from the source
 * to undo it.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class ChangingCombat : EffectScript
{
    /// <summary>
    /// Whole percent points; everyone can read them, only the server can write them.
    /// </summary>
    private NetworkVariable<int> IncDmgIncrease = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    private NetworkVariable<int> OutDmgIncrease = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    private NetworkVariable<int> IncHeal = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public override void Initialize(){
    }

    public override void DoBeforeDestroy()
    {
        // Only the server reverses the stats, e.g. an IncHeal of 15 becomes
        // AddIncomingHealingIncrease(-15).
        if(!IsServer){ return; }
        source.AddIncomingHealingIncrease(-IncHeal.Value);
        source.AddIncomingDamageIncrease(-IncDmgIncrease.Value);
        source.AddOutgoingDamageIncrease(-OutDmgIncrease.Value);
    }

    public override string GetEffectEffect()
    {
        List<string> lines = new List<string>{};
        string returnString = "";
        // Positive values get a green line with a "+", negative values a red line carrying their
        // own minus sign, and zero adds no line; e.g. -10 shows "-10% Incoming Damage" in red.
        if(IncDmgIncrease.Value > 0){
            lines.Add(string.Format("<color=#00FF00>+{0}% Incoming Damage</color>", IncDmgIncrease.Value));
        }else if(IncDmgIncrease.Value < 0){
            lines.Add(string.Format("<color=#FF0000>{0}% Incoming Damage</color>", IncDmgIncrease.Value));
        }

        if(OutDmgIncrease.Value > 0){
            lines.Add(string.Format("<color=#00FF00>+{0}% Outgoing Damage</color>", OutDmgIncrease.Value));
        }else if(OutDmgIncrease.Value < 0){
            lines.Add(string.Format("<color=#FF0000>{0}% Outgoing Damage</color>", OutDmgIncrease.Value));
        }

        if(IncHeal.Value > 0){
            lines.Add(string.Format("<color=#00FF00>+{0}% Incoming Healing</color>", IncHeal.Value));
        }else if(IncHeal.Value < 0){
            lines.Add(string.Format("<color=#FF0000>{0}% Incoming Healing</color>", IncHeal.Value));
        }
        // Joins the collected lines with newlines; when all three values are zero there are no
        // lines to join.
        if (lines != null) returnString += string.Join("\n", lines.ToArray());
        return returnString;
    }
}
