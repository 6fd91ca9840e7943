/*
 * Networked non-player character that labels its child text with its object name and takes damage
 * unless it is a pick-up item type. On spawn the server tags it as an NPC and gives it a fresh ID
 * only if none has been assigned yet.
 */
using UnityEngine;

public class NPC : CharacterStatsBaseClass
{
    TextMesh NPCDisplay;
    public NPCType npcType;
    public string npcName;

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();

        if (IsServer)
        {
            if (baseClassID.Value == 0)
            {
                characterType.Value = CharacterType.NPC;
                baseClassID.Value = GetNextUniqueID();
            }
        }
    }

    public override void Start()
    {
        NPCDisplay = GetComponentInChildren<TextMesh>(true);

        if (NPCDisplay != null)
        {
            NPCDisplay.text = name;
        }

        base.Start();
    }

    public override void Update()
    {
        base.Update();

    }

    public void TakeDamage(float damage)
    {
        if (npcType != NPCType.PickUpItem)
            currentHealth.Value -= (int)damage;
    }
}
