using UnityEngine;
using Unity.Netcode;

public class QuestPoint : NetworkBehaviour {
    public int entityID; 

    public void Interact(PlayerMovement posi){
        float distance = Vector3.Distance(posi.transform.position, transform.position);
        QuestManagerPlayer questManager = posi.GetComponentInParent<Player>().GetComponentInChildren<QuestManagerPlayer>(true);

        if(distance > 7f)
            return;

        questManager.DoSomethingDependingOnHowManyQuestsOpenServerRpc(entityID);//Oeffnet Quest Select Window
    }
    
}
