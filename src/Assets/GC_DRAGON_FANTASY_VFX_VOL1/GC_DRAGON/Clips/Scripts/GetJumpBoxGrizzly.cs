/*
 * Collects each distinct Player whose collider, or a collider under it, stays inside this trigger.
 * The list keeps growing across frames until ClearList empties it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetJumpBoxGrizzly : MonoBehaviour
{
    public List<Player> playersInJump = new List<Player>();

    public void OnTriggerStay(Collider other)
    {
        if (other.GetComponentInParent<Player>())
        {
            Player currentPlayer = other.GetComponentInParent<Player>();
            // OnTriggerStay repeats every physics step and a player may have several colliders, so
            // the Contains check keeps each player listed once.
            if (!playersInJump.Contains(currentPlayer))
            {
                playersInJump.Add(currentPlayer);
            }   
        }
    }
    public void ClearList()
    {
        playersInJump.Clear();
    }


}
