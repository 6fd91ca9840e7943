/*
 * A trigger that shows the boss intro text for 7 seconds to each Player entering it, once per
 * player until Reset clears the list.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class ShowIntroTextGrizzly : NetworkBehaviour
{
    List<Player> players = new List<Player>();

    private void OnTriggerEnter(Collider other)
    {
        // Returns on the server, so only non-server instances show the text.
        if (IsServer) { return; }

        if (other.GetComponentInParent<Player>())
        {
            var player = other.GetComponentInParent<Player>();

            if (!players.Contains(player))
            {
                player.GetComponentInChildren<AufrufText>(true).Aufruf("As you enter the room, you feel a menacing presence. A powerful bear looms before you, ready for battle. Prepare yourself for a fierce encounter!", 7f);
                players.Add(player);
            }
        }
    }

    public void Reset()
    {
        players.Clear();
    }
}
