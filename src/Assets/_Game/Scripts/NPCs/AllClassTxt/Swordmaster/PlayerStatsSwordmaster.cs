/*
 * Computes Swordmaster skill damage from the stats exposed by the inherited playerStats reference.
 * Each of the thirteen skills has a DmgCalc method that rolls a critical hit, and a ToolTip method
 * that returns the fixed non-crit value for display. Both write the result into the skill's own
 * field before returning it. Every formula is base damage times the outgoing-damage percent times
 * 8.1, with the crit multiplier added on a crit. A crit also raises SwordMasterCritted when a
 * CompletedGuardOfDay is found on this object or a child. GetSkillEffect and GetSkillParameters
 * supply skill text and parameters through the base-class overrides.
 */
using Unity.Netcode;
using UnityEngine;

public class PlayerStatsSwordmaster : PlayerStatsClass
{
    /// <summary>
    /// Looked up in Start on this same GameObject; GetSkillEffect reads its QuickSlashSkill on
    /// every call to recognise Quick Slash by ID.
    /// </summary>
    PlayerCombatSwordmaster combatSwordmaster;

    /// <summary>
    /// Each damage field holds only the latest result from its skill's DmgCalc or ToolTip call,
    /// whichever ran last, so a tooltip refresh overwrites a value just rolled for a hit.
    /// </summary>
    int QuickSlashDamage;
    int TestTheirDefencesDamage;
    int DeathByAThousandCutsDamage;
    int MyPommelYourFaceDamage;
    int HammeringBlowsDamage;
    int WrathCutDamage;
    int LongPointDamage;
    int DeceitfulStrikeDamage;
    int OberhawDamage;
    int TheFoolsGambitDamage;
    int ForTheThroatDamage;
    int SwordOfDawnDamage;
    int DoubleDownDamage;

    /// <summary>
    /// Raised with this object's Player only from the crit branches, and only when a
    /// CompletedGuardOfDay component is found; non-crit hits and ToolTip calls never raise it.
    /// </summary>
    public event System.Action<Player> SwordMasterCritted;
    protected override void Start()
    {
        base.Start();

        // The component must sit on this same GameObject, because GetComponent does not search
        // parents or children.
        combatSwordmaster = GetComponent<PlayerCombatSwordmaster>();
    }
    public int QuickSlashDmgCalc()
    {
        // Random.Range with float bounds can return both 0 and 1, and the test below is strict, so
        // a crit chance of 0 never crits and a chance above 1 always does.
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            // Example: damage 20, crit multiplier 1.5 and outgoing damage 110 give 20 × 1.5 × 1.1
            // × 8.1 = 267.3, which Ceil rounds up to 268.
            QuickSlashDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            // GetComponentInChildren also checks this GameObject itself and, by default, only
            // active children; a null result converts to false and skips the event.
            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            // With the same stats and no crit: 20 × 1.1 × 8.1 = 178.2, rounded up to 179. The 100f
            // divisor turns the percentage into a fraction, so 110 becomes 1.1.
            QuickSlashDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return QuickSlashDamage;
    }
    /// <summary>
    /// Matches the non-crit branch of QuickSlashDmgCalc with no roll and no event, so the displayed
    /// number stays the same between refreshes; it still overwrites QuickSlashDamage.
    /// </summary>
    public int QuickSlashDmgCalcToolTip()
    {
        QuickSlashDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return QuickSlashDamage;
    }
    /// <summary>
    /// Same crit roll, formula and event rule as QuickSlashDmgCalc; only the stored field differs.
    /// </summary>
    public int TestTheirDefencesDmgCalc()
    {
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            TestTheirDefencesDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            TestTheirDefencesDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return TestTheirDefencesDamage;
    }
    /// <summary>
    /// Display value only: no crit branch, so it never raises SwordMasterCritted.
    /// </summary>
    public int TestTheirDefencesDmgCalcToolTip()
    {
        TestTheirDefencesDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return TestTheirDefencesDamage;
    }
    /// <summary>
    /// Identical to QuickSlashDmgCalc apart from writing DeathByAThousandCutsDamage.
    /// </summary>
    public int DeathByAThousandCutsDmgCalc()
    {
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            DeathByAThousandCutsDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            DeathByAThousandCutsDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return DeathByAThousandCutsDamage;
    }
    public int DeathByAThousandCutsDmgCalcToolTip()
    {
        DeathByAThousandCutsDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return DeathByAThousandCutsDamage;
    }

    /// <summary>
    /// Same roll and 8.1 formula as the other DmgCalc methods, storing into MyPommelYourFaceDamage.
    /// </summary>
    public int MyPommelYourFaceDmgCalc()
    {
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            MyPommelYourFaceDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            MyPommelYourFaceDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return MyPommelYourFaceDamage;
    }
    /// <summary>
    /// Returns the non-crit value, the same number MyPommelYourFaceDmgCalc gives when it does not
    /// crit.
    /// </summary>
    public int MyPommelYourFaceDmgCalcToolTip()
    {
        MyPommelYourFaceDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return MyPommelYourFaceDamage;
    }
    public int HammeringBlowsDmgCalc()
    {
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            HammeringBlowsDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            HammeringBlowsDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return HammeringBlowsDamage;
    }
    public int HammeringBlowsDmgCalcToolTip()
    {
        HammeringBlowsDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return HammeringBlowsDamage;
    }
    /// <summary>
    /// Same roll, formula and CompletedGuardOfDay check as QuickSlashDmgCalc.
    /// </summary>
    public int WrathCutDmgCalc()
    {
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            WrathCutDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            WrathCutDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return WrathCutDamage;
    }
    /// <summary>
    /// Non-crit display value; this call and WrathCutDmgCalc both overwrite WrathCutDamage.
    /// </summary>
    public int WrathCutDmgCalcToolTip()
    {
        WrathCutDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return WrathCutDamage;
    }

    public int LongPointDmgCalc()
    {
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            LongPointDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            LongPointDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return LongPointDamage;
    }
    public int LongPointDmgCalcToolTip()
    {
        LongPointDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return LongPointDamage;
    }

    /// <summary>
    /// Same crit pattern as the other skills; both branches use the 8.1 factor.
    /// </summary>
    public int DeceitfulStrikeDmgCalc()
    {
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            DeceitfulStrikeDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            DeceitfulStrikeDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return DeceitfulStrikeDamage;
    }
    /// <summary>
    /// Fixed non-crit value with no random roll.
    /// </summary>
    public int DeceitfulStrikeDmgCalcToolTip()
    {
        DeceitfulStrikeDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return DeceitfulStrikeDamage;
    }

    public int OberhawDmgCalc()
    {
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            OberhawDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            OberhawDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return OberhawDamage;
    }
    public int OberhawDmgCalcToolTip()
    {
        OberhawDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return OberhawDamage;
    }

    /// <summary>
    /// Same roll, formula and event rule as QuickSlashDmgCalc, writing TheFoolsGambitDamage.
    /// </summary>
    public int TheFoolsGambitDmgCalc()
    {
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            TheFoolsGambitDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            TheFoolsGambitDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return TheFoolsGambitDamage;
    }
    /// <summary>
    /// Same non-crit formula as the other ToolTip methods.
    /// </summary>
    public int TheFoolsGambitCalcToolTip()
    {
        TheFoolsGambitDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return TheFoolsGambitDamage;
    }

    public int ForTheThroatDmgCalc()
    {
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            ForTheThroatDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            ForTheThroatDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return ForTheThroatDamage;
    }
    public int ForTheThroatCalcToolTip()
    {
        ForTheThroatDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return ForTheThroatDamage;
    }

    /// <summary>
    /// Same crit pattern and 8.1 factor as every other DmgCalc here.
    /// </summary>
    public int SwordOfDawnDmgCalc()
    {
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            SwordOfDawnDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            SwordOfDawnDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return SwordOfDawnDamage;
    }
    /// <summary>
    /// Non-crit display value; no roll and no event.
    /// </summary>
    public int SwordOfDawnCalcToolTip()
    {
        SwordOfDawnDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return SwordOfDawnDamage;
    }

    // DOUBLE DOWN
    public int DoubleDownDmgCalc()
    {
        // Same roll and formula as the skills above; a crit with CompletedGuardOfDay present
        // raises SwordMasterCritted.
        float crit = Random.Range(0f, 1f);
        if (crit < playerStats.GetCritChance())
        {
            DoubleDownDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * playerStats.GetCritMulti()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);

            if (GetComponentInChildren<CompletedGuardOfDay>())
            {
                SwordMasterCritted.Invoke(GetComponent<Player>());
            }
        }
        else
        {
            DoubleDownDamage =
                (int)Mathf.Ceil(playerStats.GetDamage()
                * (playerStats.GetOutgoingDamage() / 100f)
                * 8.1f);
        }
        return DoubleDownDamage;
    }
    /// <summary>
    /// Non-crit value for display, computed the same way as every other ToolTip method.
    /// </summary>
    public int DoubleDownCalcToolTip()
    {
        DoubleDownDamage =
            (int)Mathf.Ceil(playerStats.GetDamage()
            * (playerStats.GetOutgoingDamage() / 100f)
            * 8.1f);
        return DoubleDownDamage;
    }



    public override string GetSkillEffect(Skill assignedSkill)
    {
        // Only Quick Slash is matched, by comparing SkillIDs; every other skill falls through to
        // the NullRef value below.
        if (assignedSkill.SkillID == combatSwordmaster.QuickSlashSkill.SkillID)
        {
            // With the stats from the example above this returns "179 Damage".
            return QuickSlashDmgCalcToolTip().ToString() + " Damage";
        }
        // Whatever playerStats.NullRef returns becomes the effect text for each skill not matched
        // above.
        return playerStats.NullRef().ToString();
    }
    public override SkillParameters GetSkillParameters(Skill assignedSkill)
    {
        // The same 8.1 is written separately into every DmgCalc and ToolTip formula, so changing
        // it in one place leaves the others out of step.
        return new SkillParameters(assignedSkill, 8.1f); // the factor of every skill's DmgCalc above
    }
}
