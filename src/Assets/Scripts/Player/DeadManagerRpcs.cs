/*
 * Makes the buttons of a dead player's open dead window pressable on the client that owns that
 * player.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public partial class DeadManager
{
    private GameObject deadWindow;

    [ClientRpc]
    public void SetReviveButtonInteractableClientRpc(int playerID, int reviverID, PlayerClass reviverClass)
    {
        if (playerID != player.characterStatsBaseClass.BaseClassID)
        {
            return;
        }

        // The host, clients that don't own this player and clients with no window open change
        // nothing.
        if (IsServer || !IsOwner || deadWindow == null)
        {
            return;
        }

        //retreat is always usable, revive only once someone offers it
        foreach (Button button in deadWindow.GetComponentsInChildren<Button>())
        {
            button.interactable = true;
        }
    }
}
