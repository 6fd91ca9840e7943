using UnityEngine;

// The dead window that DeadManager opens: its buttons retreat to the nearest respawn point or take an offered revive.
public class DeadScreen : MonoBehaviour
{
    public void Retreat()
    {
        GetComponentInParent<DeadManager>().RetreatServerRpc();
        Destroy(gameObject);
    }

    public void Revive()
    {
        GetComponentInParent<DeadManager>().ReviveServerRpc();
        Destroy(gameObject);
    }
}
