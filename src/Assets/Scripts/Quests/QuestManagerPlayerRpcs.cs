/*
 * Loads one quest's saved state on the owning client of the matching player, handing the quest
 * that player before loading.
 */
using Unity.Netcode;
using Unity.Collections;

public partial class QuestManagerPlayer
{
    [ClientRpc]
    public void LoadQuestStateOnClientRpc(int playerID, FixedString128Bytes questID, QuestData questData)
    {
        // The player is looked up among the parents on first use.
        if (player == null)
        {
            player = GetComponentInParent<PlayerStats>();
        }

        if (!IsOwner || playerID != player.BaseClassID)
        {
            return;
        }

        Quest quest = privateQuestMap[questID.ToString()];
        quest.player = player;
        quest.LoadActiveState(questData);
    }
}
