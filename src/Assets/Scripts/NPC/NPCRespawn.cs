/*
 * On the server only, overwrites the sibling NPC's level, max health and current health from
 * inspector values at start.
 */
using Unity.Netcode;

public class NpcStatAdjust : NetworkBehaviour
{
    NPC npc;
    public int npcLevel;
    public float npcHP;
    public float npcMaxHP;

    public void Start()
    {
        if (!IsServer)
        {
            return;
        }

        npc = GetComponent<NPC>();
        npc.SetLevel(npcLevel);
        npc.maxHealth.Value = npcMaxHP;
        npc.currentHealth.Value = npcHP;
    }
}
