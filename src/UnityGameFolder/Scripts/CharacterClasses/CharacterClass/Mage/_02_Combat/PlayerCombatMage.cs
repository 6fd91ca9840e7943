/// <summary>
/// Mage combat behaviour; both overrides only run the base class Update.
/// </summary>
public class PlayerCombatMage : PlayerCombatClass
{ 
    public override void StartMethod()
    {
        base.Update();
    }
    public override void Update()
    {
        base.Update(); 
    }

}
