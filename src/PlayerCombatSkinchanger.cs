using System.Linq;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

// This class handles combat actions for the Player character.
public class PlayerCombatSkinchanger : PlayerCombatClass
{

    // This method is called when the script instance is being loaded.
    public override void StartMethod()
    {
        // Call the start method from the combat class.
        base.StartMethod();
    }

    // This method is called once per frame.
    public override void Update()
    {
        // Call the update method from the combat class.
        base.Update();
    }
}
