/*
 * Five-rank Blue Fighter trait that shortens the FastFeet skill's cooldown by 4 per point. Each
 * change reads the current cooldown from generalCombat and writes the adjusted value back.
 */
using Unity.Netcode;

public class FastFeetTraitBlue : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100016;
        MaxTraitRank = 5;
        row = 2;

        //Required
        spec = Spec.Blue;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        // Each point takes another 4 off whatever the cooldown currently is.
        fighterCombat.generalCombat.SetCooldownForSkill(fighterCombat.FastFeetSkill, fighterCombat.generalCombat.GetCooldownForSkill(fighterCombat.FastFeetSkill) - 4);
    }

    protected override void DecreaseAction()
    {
        fighterCombat.generalCombat.SetCooldownForSkill(fighterCombat.FastFeetSkill, fighterCombat.generalCombat.GetCooldownForSkill(fighterCombat.FastFeetSkill) + 4);
    }

    public override void ResetTraitpoints()
    {
        // Adds back 4 for every held rank; at rank 3 the cooldown rises by 12.
        fighterCombat.generalCombat.SetCooldownForSkill(fighterCombat.FastFeetSkill, fighterCombat.generalCombat.GetCooldownForSkill(fighterCombat.FastFeetSkill) + (traitRank * 4));
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Applies the whole reduction for a loaded rank at once; rank 5 subtracts 20.
        fighterCombat.generalCombat.SetCooldownForSkill(fighterCombat.FastFeetSkill, fighterCombat.generalCombat.GetCooldownForSkill(fighterCombat.FastFeetSkill) - (traitRank * 4));
        base.IncreaseSelectionLoad(amount);
    }

}
