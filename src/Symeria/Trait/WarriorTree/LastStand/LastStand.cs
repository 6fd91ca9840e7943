/*
 * Fighter trait 100013, Green spec, row 5, with one rank: while the rank is held it sets
 * statsFighter.LastStandTrait and subscribes LastStandHeal to playerStats.nearDead, so reaching
 * near defeat heals the character once and then applies effect 100018.
 */
using Unity.Netcode;

public class LastStand : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100013;
        MaxTraitRank = 1;
        row = 5;

        //Required
        spec = Spec.Green;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();

    }

    protected override void IncreaseAction()
    {
        statsFighter.LastStandTrait.Value = true;
        // Subscribing again on a second IncreaseAction would run the heal twice per trigger; the
        // single rank keeps it to one.
        playerStats.nearDead += LastStandHeal;
    }

    protected override void DecreaseAction()
    {
        statsFighter.LastStandTrait.Value = false;
        playerStats.nearDead -= LastStandHeal;
    }

    public override void ResetTraitpoints()
    {
        // Reuses DecreaseAction; removing a handler that was never added has no effect, so a reset
        // at rank 0 is harmless.
        DecreaseAction();
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        if (traitRank == 1)
        {
            IncreaseAction();
        }
        base.IncreaseSelectionLoad(amount);
    }

    // Heals by 50% when near to defeat; the Last Stand effect (100018) blocks it while it lasts
    private void LastStandHeal(CharacterStatsBaseClass stats)
    {
        // Returns while the effect is active, so repeated nearDead calls during it do nothing.
        if (fighterCombat.IsEffectActive<LastStandEffect>())
            return;

        // With 400 max HP this restores 200; stats is passed as both the one healed and the
        // source.
        stats.RestoreHealth(stats.GetMaxHP() * 0.5f, stats);
        fighterCombat.AddEffectOnSelf(100018);
    }

}
