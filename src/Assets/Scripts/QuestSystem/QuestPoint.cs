/*
 * Lets a player use a quest giver: within 7 units, it asks that player's QuestManagerPlayer, over
 * a server RPC, to handle the quests for this entityID.
 */
using UnityEngine;
using Unity.Netcode;

public class QuestPoint : NetworkBehaviour {
    public int entityID; 

    public void Interact(PlayerMovement playerMovement){
        float distance = Vector3.Distance(playerMovement.transform.position, transform.position);
        QuestManagerPlayer questManager = playerMovement.GetComponentInParent<Player>().GetComponentInChildren<QuestManagerPlayer>(true);

        if(distance > 7f)
            return;

        questManager.DoSomethingDependingOnHowManyQuestsOpenServerRpc(entityID);//Oeffnet Quest Select Window
    }
    
}
