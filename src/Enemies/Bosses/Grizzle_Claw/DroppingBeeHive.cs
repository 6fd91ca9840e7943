using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Networked hive. When its NPC health reaches zero, the server plays the drop animation, spawns a
/// phase-specific puddle on the Instance-layer ground and despawns the hive.
/// </summary>
public class DroppingBeeHive : NetworkBehaviour
{

    private NPC npc;

    public GameObject honeyPuddlePhase2;
    public GameObject honeyPuddlePhase3;
    public GameObject honeyPuddle;
    private Animator animator;
    private bool puddleDropped = false;

    // Start is called before the first frame update
    void Start()
    {
        npc = GetComponentInParent<NPC>();
        animator = GetComponent<Animator>();

        
         // The phase is read once at Start, and any zone other than HealthZone69_30 uses the phase
         // 3 puddle.
         if(FindObjectOfType<GrizzleClawBossFightController>().GetHealthZone() == GrizzleClawBossFightController.HealthZone.HealthZone69_30)
        {
            honeyPuddle = honeyPuddlePhase2;
        }
         else
        {
            honeyPuddle = honeyPuddlePhase3;
        }

    }


    // Update is called once per frame
    void Update()
    {
        if (!IsServer)
        {
            return;
        }

        if (npc.currentHealth.Value <= 0 && !puddleDropped)
        {           
            StartCoroutine(DropHoneyPuddle());

            puddleDropped = true; // Set this to avoid triggering this effect multiple times
        }



    }

    private IEnumerator DropHoneyPuddle()
    {
        animator.SetTrigger("HoneyDrop");

        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length - 0.1f);

        var hiveTransform = transform;
        // Raycast to find the ground level
        RaycastHit hit;
        if (Physics.Raycast(new Ray(hiveTransform.position + Vector3.up * 3f, Vector3.down), out hit, Mathf.Infinity, LayerMask.GetMask("Instance")))
        {
            // Calculate the ground position by combining the hive's XZ position with the hit's Y position
            Vector3 spawnPosition = new Vector3(hiveTransform.position.x, hit.point.y, hiveTransform.position.z);

            // Instantiate your honeyPuddle at the correct position

            GameObject Puddle = Instantiate(honeyPuddle, spawnPosition, Quaternion.identity);

            // Spawn is needed for clients to receive the puddle; Instantiate alone creates it only
            // on the server.
            Puddle.GetComponent<NetworkObject>().Spawn();
        }

        // Despawns whether or not ground was hit.
        GetComponent<NetworkObject>().Despawn();
        Destroy(gameObject);
    }
}
