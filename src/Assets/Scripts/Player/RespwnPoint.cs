using UnityEngine;

// A place where a dead player can retreat to (DeadManager.RetreatServerRpc picks the nearest one).
public class RespwnPoint : MonoBehaviour
{
}
