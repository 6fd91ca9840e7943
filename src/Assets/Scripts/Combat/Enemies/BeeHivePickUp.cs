/*
 * Pickup that, when a character interacts, applies effect 201012 to that character with itself as
 * source, then despawns through a server RPC. It does nothing if a BeesLockout or BeesLockout2
 * sits under the character's NetworkObject.
 */
using Unity.Netcode;
using UnityEngine;


public class BeeHivePickUp : PickUpItem
{

    public EffectEventManager effectManager;
    public override void Interact(CharacterStatsBaseClass baseClass)
    {

        if (baseClass.GetComponentInParent<NetworkObject>().GetComponentInChildren<BeesLockout>() || baseClass.GetComponentInParent<NetworkObject>().GetComponentInChildren<BeesLockout2>())
        {
            return;
        }

        effectManager = FindObjectOfType<EffectEventManager>();
        effectManager.AddEffectOnPlayerServerRpc(baseClass.BaseClassID, baseClass.BaseClassID, 201012);
        DestroyOnServerRpc();        
    }


    [ServerRpc(RequireOwnership = false)]
    public void DestroyOnServerRpc()
    {
        GetComponent<NetworkObject>().Despawn();
        Destroy(gameObject);
        
    }
}
