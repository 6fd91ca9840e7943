using Unity.Netcode;

/// <summary>
/// Manager of a boss fight. BossReset resets the fight through it when the boss walks into the reset zone.
/// </summary>
public abstract class FightManager : NetworkBehaviour
{
    public abstract void ResetBossFight();
}
