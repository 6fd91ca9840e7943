/*
 * Lets a player choose one of three specs (Blue, Green or Red) and applies that spec's
 * class-specific stat changes; it can also undo them. Each SpecInto method sets the spec, adds
 * fixed modifiers for a Fighter or Swordmaster through PlayerStats and PlayerStatsFighter, copies
 * the spec into playerData and passes that to DatabaseManager. ResetAllPointsAndSpecsServerRpc
 * subtracts exactly what the matching SpecInto method added. It must therefore run while the old
 * spec is still set, before ResetSpec clears it. The spec choice panel is shown while the spec is
 * None and hidden otherwise.
 */
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;


public class TraitPointSpecScript : TraitClass
{
    /// <summary>
    /// Panel holding the spec choices; OnEnable and Update keep it visible only while the player's
    /// spec is None.
    /// </summary>
    [Header("SpecGameObject")]
    public GameObject specSelection;

    [Header("Blue")]
    public Text BlueSpecName;
    public Text BlueSpecDescription;
    public Text BlueSpecEffect;

    [Header("Green")]
    public Text GreenSpecName;
    public Text GreenSpecDescription;
    public Text GreenSpecEffect;

    [Header("Red")]
    public Text RedSpecName;
    public Text RedSpecDescription;
    public Text RedSpecEffect;

    [Header("TraitTreesPerClass")]
    public GameObject traitTree;

    /// <summary>
    /// Shared buff IDs: SpecIntoGreen and SpecIntoRed apply the Fighter buffs under these strings,
    /// and the reset passes the same fields to RemoveBuff, so both sides name the same buff.
    /// </summary>
    private string fighterHealingBuffID = "FighterGreenSpecPassiveHealing";
    private string fighterDamageBuffID = "FighterRedSpecPassiveOutgoingDamage";


    public override void StartMethod()
    {
        base.StartMethod();
        // SetTextsPerClass reads player.GetPlayerClass, so player must already be assigned when
        // this runs.
        SetTextsPerClass(0);
    }

    private void OnEnable()
    {
        // player may still be unset when the component is enabled, so it is fetched from a parent
        // object on first use.
        if (player == null)
        {
            player = GetComponentInParent<Player>();
        }
        if (player.GetPlayerSpec() != Spec.None)
        {
            specSelection.SetActive(false);
        }
        else
        {
            specSelection.SetActive(true);
        }
    }

    /// <summary>
    /// Checked every frame so the panel follows spec changes made elsewhere, such as a reset,
    /// without an explicit refresh. Each branch calls SetActive only when the panel's state differs
    /// from the spec.
    /// </summary>
    public void Update()
    {
        if (specSelection.activeSelf && player.GetPlayerSpec() != Spec.None)
        {
            specSelection.SetActive(false);
        }

        if (!specSelection.activeSelf && player.GetPlayerSpec() == Spec.None)
        {
            specSelection.SetActive(true);
        }

    }

    //Spec Blue//
    [ServerRpc]
    public void SpecIntoBlueServerRpc()
    {
        if (player == null)
        {
            player = GetComponentInParent<Player>();
        }
        // Only a player with no spec can spec in here; a repeat call after any spec is chosen
        // returns before any modifier is added, so modifiers do not stack through this method.
        if (player.GetPlayerSpec() != Spec.None) return;

        player.SetPlayerSpec(Spec.Blue);

        // Blue changes stats only for a Fighter: +1.0 aggro modifier, -20 incoming healing, +0.3
        // crit chance, -30 outgoing damage and +2 defensive buff duration. For a Swordmaster only
        // the spec value changes.
        if (player.GetPlayerClass() == PlayerClass.Fighter)
        {
            player.GetComponent<PlayerStatsFighter>().AddDefensiveBuffDuration(2);
            player.GetComponent<PlayerStats>().AddIncomingHealingIncrease(-20);
            player.GetComponent<PlayerStats>().AddAggroModifier(1.0f);
            player.GetComponent<PlayerStats>().AddCritChanceIncrease(0.3f);
            player.GetComponent<PlayerStats>().AddOutgoingDamageIncrease(-30);
        }

        // The spec is copied into playerData before saving, so the stored record matches the spec
        // just set.
        player.playerData.playerSpec = player.GetPlayerSpec();
        DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
    }

    /// <summary>
    /// Local counterpart of SpecIntoBlueServerRpc with the same effects, applied on whichever
    /// instance calls it; it has no Spec.None check, so the caller decides when it may run.
    /// </summary>
    public void SpecIntoBlue()
    {
        if (player == null)
        {
            player = GetComponentInParent<Player>();
        }

        player.SetPlayerSpec(Spec.Blue);

        if (player.GetPlayerClass() == PlayerClass.Fighter)
        {
            player.GetComponent<PlayerStatsFighter>().AddDefensiveBuffDuration(2);
            player.GetComponent<PlayerStats>().AddIncomingHealingIncrease(-20);
            player.GetComponent<PlayerStats>().AddAggroModifier(1.0f);
            player.GetComponent<PlayerStats>().AddCritChanceIncrease(0.3f);
            player.GetComponent<PlayerStats>().AddOutgoingDamageIncrease(-30);
        }

        player.playerData.playerSpec = player.GetPlayerSpec();
        DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
    }

    //Spec Green//
    [ServerRpc]
    public void SpecIntoGreenServerRpc()
    {
        if (player == null)
        {
            player = GetComponentInParent<Player>();
        }
        if (player.GetPlayerSpec() != Spec.None) return;

        player.SetPlayerSpec(Spec.Green);

        // A Fighter who picks Green gets -0.3 aggro, +2 healing buff duration and a x1.10 Heal
        // buff under fighterHealingBuffID, which the reset removes by that same ID.
        if (player.GetPlayerClass() == PlayerClass.Fighter)
        {
            player.GetComponent<PlayerStatsFighter>().AddHealingBuffDuration(2);
            player.GetComponent<PlayerStats>().AddAggroModifier(-0.3f);
            player.GetComponent<PlayerStats>().ApplyBuff(Stat.StatType.Heal, 1.10f, fighterHealingBuffID);
        }

        player.playerData.playerSpec = player.GetPlayerSpec();
        DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
    }

    /// <summary>
    /// Local counterpart of SpecIntoGreenServerRpc with identical effects.
    /// </summary>
    public void SpecIntoGreen()
    {
        if (player == null)
        {
            player = GetComponentInParent<Player>();
        }

        player.SetPlayerSpec(Spec.Green);

        if (player.GetPlayerClass() == PlayerClass.Fighter)
        {
            player.GetComponent<PlayerStatsFighter>().AddHealingBuffDuration(2);
            player.GetComponent<PlayerStats>().AddAggroModifier(-0.3f);
            player.GetComponent<PlayerStats>().ApplyBuff(Stat.StatType.Heal, 1.10f, fighterHealingBuffID);
        }

        player.playerData.playerSpec = player.GetPlayerSpec();
        DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
    }

    //Spec Red//
    [ServerRpc]
    public void SpecIntoRedServerRpc()
    {
        if (player == null)
        {
            player = GetComponentInParent<Player>();
        }
        if (player.GetPlayerSpec() != Spec.None) return;

        player.SetPlayerSpec(Spec.Red);

        // Red is the only spec with Swordmaster modifiers: +15 outgoing damage, +0.05 crit chance,
        // +0.1 crit multiplier and +10 incoming damage, matching the Frontliner text in
        // TraitTextDatabase.
        if (player.GetPlayerClass() == PlayerClass.Swordmaster)
        {
            player.GetComponent<PlayerStats>().AddOutgoingDamageIncrease(15);
            player.GetComponent<PlayerStats>().AddCritChanceIncrease(0.05f);
            player.GetComponent<PlayerStats>().AddCritMultiIncrease(0.1f);
            player.GetComponent<PlayerStats>().AddIncomingDamageIncrease(10);
        }

        // A Fighter who picks Red gets -40 incoming healing and a x1.10 OutgoingDamage buff under
        // fighterDamageBuffID. A player has a single class, so at most one of the two class blocks
        // runs.
        if (player.GetPlayerClass() == PlayerClass.Fighter)
        {
            player.GetComponent<PlayerStatsFighter>().AddOffensiveBuffDuration(2);
            player.GetComponent<PlayerStats>().AddIncomingHealingIncrease(-40);
            player.GetComponent<PlayerStats>().ApplyBuff(Stat.StatType.OutgoingDamage, 1.10f, fighterDamageBuffID);
        }

        player.playerData.playerSpec = player.GetPlayerSpec();
        DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
    }

    /// <summary>
    /// Local counterpart of SpecIntoRedServerRpc with identical effects.
    /// </summary>
    public void SpecIntoRed()
    {
        if (player == null)
        {
            player = GetComponentInParent<Player>();
        }

        player.SetPlayerSpec(Spec.Red);

        if (player.GetPlayerClass() == PlayerClass.Swordmaster)
        {
            player.GetComponent<PlayerStats>().AddOutgoingDamageIncrease(15);
            player.GetComponent<PlayerStats>().AddCritChanceIncrease(0.05f);
            player.GetComponent<PlayerStats>().AddCritMultiIncrease(0.1f);
            player.GetComponent<PlayerStats>().AddIncomingDamageIncrease(10);
        }

        if (player.GetPlayerClass() == PlayerClass.Fighter)
        {
            player.GetComponent<PlayerStatsFighter>().AddOffensiveBuffDuration(2);
            player.GetComponent<PlayerStats>().AddIncomingHealingIncrease(-40);
            player.GetComponent<PlayerStats>().ApplyBuff(Stat.StatType.OutgoingDamage, 1.10f, fighterDamageBuffID);
        }

        player.playerData.playerSpec = player.GetPlayerSpec();
        DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
    }

    public override void ResetTraitpoints()
    {

    }

    /// <summary>
    /// Client-side entry point for a full reset. It asks the server to reset the trait of every
    /// child TraitUI, skipping any whose TraitClass is null, and sends each request through the
    /// first child TraitPointManager. It then shows the spec panel at once and requests the spec
    /// rollback.
    /// </summary>
    public void ResetTraitsAndSpecsClient()
    {
        foreach (var traitUI in GetComponentsInChildren<TraitUI>())

        {
            if (traitUI.TraitClass == null) continue;
            GetComponentInChildren<TraitPointManager>().TraitResetServerRpc(traitUI.TraitClass.TraitID);
        }

        specSelection.SetActive(true);
        ResetAllPointsAndSpecsServerRpc();
    }

    /// <summary>
    /// Undoes the current spec's modifiers by adding the negated values. For example, Fighter Blue
    /// added -30 outgoing damage and this adds +30, leaving a net 0. Each block tests both class
    /// and current spec, so ResetSpec has to come last; clearing the spec first would make every
    /// test fail and leave the modifiers applied. Swordmaster Blue and Green added nothing, so no
    /// block matches them.
    /// </summary>
    [ServerRpc]
    public void ResetAllPointsAndSpecsServerRpc()
    {
        //Swordmaster Spec Red//

        if (player.GetPlayerClass() == PlayerClass.Swordmaster && player.GetPlayerSpec() == Spec.Red)
        {
            player.GetComponent<PlayerStats>().AddOutgoingDamageIncrease(-15);
            player.GetComponent<PlayerStats>().AddCritChanceIncrease(-0.05f);
            player.GetComponent<PlayerStats>().AddCritMultiIncrease(-0.1f);
            player.GetComponent<PlayerStats>().AddIncomingDamageIncrease(-10);
        }

        //Fighter Spec Blue//

        if (player.GetPlayerClass() == PlayerClass.Fighter && player.GetPlayerSpec() == Spec.Blue)
        {
            player.GetComponent<PlayerStatsFighter>().AddDefensiveBuffDuration(-2);
            player.GetComponent<PlayerStats>().AddIncomingHealingIncrease(20);
            player.GetComponent<PlayerStats>().AddAggroModifier(-1.0f);
            player.GetComponent<PlayerStats>().AddCritChanceIncrease(-0.3f);
            player.GetComponent<PlayerStats>().AddOutgoingDamageIncrease(30);
        }

        //Fighter Spec Green//

        if (player.GetPlayerClass() == PlayerClass.Fighter && player.GetPlayerSpec() == Spec.Green)
        {
            player.GetComponent<PlayerStatsFighter>().AddHealingBuffDuration(-2);
            player.GetComponent<PlayerStats>().AddAggroModifier(0.3f);
            player.GetComponent<PlayerStats>().RemoveBuff(fighterHealingBuffID);
        }

        //Fighter Spec Red//

        if (player.GetPlayerClass() == PlayerClass.Fighter && player.GetPlayerSpec() == Spec.Red)
        {
            player.GetComponent<PlayerStatsFighter>().AddOffensiveBuffDuration(-2);
            player.GetComponent<PlayerStats>().AddIncomingHealingIncrease(40);
            player.GetComponent<PlayerStats>().RemoveBuff(fighterDamageBuffID);
        }

        ResetSpec();
    }

    /// <summary>
    /// Clears the spec on the player and in playerData, then saves. It does not touch stat
    /// modifiers, so calling it on its own leaves the spec's bonuses in place.
    /// </summary>
    public void ResetSpec()
    {
        player.SetPlayerSpec(Spec.None);
        player.playerData.playerSpec = Spec.None;
        DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
    }

    /// <summary>
    /// Looks up the name, description and effect text of each spec for the player's class. A null
    /// entry, such as Swordmaster Green or a class TraitTextDatabase does not list, leaves that
    /// panel's texts as they were.
    /// </summary>
    private void SetTextsPerClass(int id)
    {
        PlayerClass playerClass = player.GetPlayerClass();

        TraitTextDatabase.SpecText blue = TraitTextDatabase.GetSpecText(playerClass, Spec.Blue);
        TraitTextDatabase.SpecText green = TraitTextDatabase.GetSpecText(playerClass, Spec.Green);
        TraitTextDatabase.SpecText red = TraitTextDatabase.GetSpecText(playerClass, Spec.Red);

        if (blue != null)
        {
            BlueSpecName.text = blue.Name;
            BlueSpecDescription.text = blue.Description;
            BlueSpecEffect.text = blue.Effect;
        }

        if (green != null)
        {
            GreenSpecName.text = green.Name;
            GreenSpecDescription.text = green.Description;
            GreenSpecEffect.text = green.Effect;
        }

        if (red != null)
        {
            RedSpecName.text = red.Name;
            RedSpecDescription.text = red.Description;
            RedSpecEffect.text = red.Effect;
        }
    }

    protected override void IncreaseAction()
    {

    }

    protected override void DecreaseAction()
    {

    }
}
