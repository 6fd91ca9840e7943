using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Once health reaches zero, plays the drop animation a single time, places a puddle on the
/// Default-layer ground below, then destroys itself.
/// </summary>
public class DroppingBeeHivePhase3 : MonoBehaviour
{
    private NPC npc;

    public GameObject honeyPuddle; // Honey puddle prefab
    private Animator animator;
    private bool puddleDropped = false;

    // Start is called before the first frame update
    void Start()
    {
        npc = GetComponentInParent<NPC>();
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {


        if (npc.currentHealth.Value <= 0 && !puddleDropped)
        {
            StartCoroutine(DropHoneyPuddle());

            puddleDropped = true; // Set this to avoid triggering this effect multiple times
        }



    }



    private IEnumerator DropHoneyPuddle()
    {
        animator.SetTrigger("HoneyDrop");

        // Waits for the length of layer 0's current state right after the trigger is set, minus
        // 0.1 s.
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length - 0.1f);

        var hiveTransform = transform;
        // Raycast to find the ground level
        RaycastHit hit;
        // The ray starts 3 units above the hive, so ground slightly above the pivot is still hit.
        if (Physics.Raycast(new Ray(hiveTransform.position + Vector3.up * 3f, Vector3.down), out hit, Mathf.Infinity, LayerMask.GetMask("Default")))
        {
            // Calculate the ground position by combining the hive's XZ position with the hit's Y position
            Vector3 spawnPosition = new Vector3(hiveTransform.position.x, hit.point.y, hiveTransform.position.z);

            // Instantiate your honeyPuddle at the correct position

            GameObject Puddle = Instantiate(honeyPuddle, spawnPosition, Quaternion.identity);
        }




        // Destroyed even when no ground was hit, in which case no puddle appears.
        Destroy(this.gameObject);
    }
}
