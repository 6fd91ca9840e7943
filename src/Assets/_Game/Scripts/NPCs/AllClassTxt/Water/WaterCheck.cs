/*
 * Detects when this trigger enters or leaves a collider tagged Water and tells the parent Player's
 * PlayerMovement.
 */
using UnityEngine;

public class WaterCheck : MonoBehaviour
{
    /// <summary>
    /// Keeps enter and exit notifications alternating; a repeat enter while already in water is
    /// ignored.
    /// </summary>
    private bool inWater = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Water") && !inWater)
        {
            inWater = true;
            GetComponentInParent<Player>().GetComponentInChildren<PlayerMovement>().OnEnterWater();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Water") && inWater)
        {
            inWater = false;
            GetComponentInParent<Player>().GetComponentInChildren<PlayerMovement>().OnExitWater();
        }
    }
}
