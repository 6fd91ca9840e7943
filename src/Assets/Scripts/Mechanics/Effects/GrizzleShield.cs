/*
 * On the server's first initialization, applies a buff that sets an enemy's incoming damage to 0,
 * under a fixed id. If the target is not an enemy, the effect removes itself instead. The buff is
 * removed by that same id before destruction.
 */
using Unity.Netcode;
using UnityEngine;

public class GrizzleShield : EffectScript
{
    /// <summary>
    /// This id ties ApplyBuff and RemoveBuff together, so both must use the same string.
    /// </summary>
    private string defBuffID = "GrizzleClaw100%NegateShield";

    public override void Initialize()
    {
        if (!IsServer || initialized.Value) return;
        target = ReturnTarget();
        // Any target other than an enemy makes the effect remove itself, and the buff is never
        // applied.
        if (target.CharacterType != CharacterType.Enemy)
        {
            RemoveEffect();
            return;
        }
        target.ApplyBuff(Stat.StatType.IncomingDamage, 0, defBuffID);
        base.Initialize();

    }

    public override void DoBeforeDestroy()
    {
        target.RemoveBuff(defBuffID);
    }
    public override string GetEffectEffect()
    {
        return "<color=#FF0000>Reduces Incoming Damage by 100%.</color>";
    }
}
