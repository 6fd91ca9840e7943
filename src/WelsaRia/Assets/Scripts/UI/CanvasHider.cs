/*
 * Disables its own object on each peer that doesn't own it.
 */
using Unity.Netcode;
using UnityEngine;

public class CanvasHider : NetworkBehaviour
{
    void Update()
    {
        if (!IsOwner)
        {
            gameObject.SetActive(false);
        }
    }
}
