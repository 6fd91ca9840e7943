/*
 * Forwards an enemy death to clients: each non-server instance turns the player IDs into
 * characters and raises onEnemyDead.
 */
using Unity.Netcode;

public partial class GameEventsManager
{
    [ClientRpc]
    public void EnemyDiedClientRpc(int[] playerIDs, Areas areas, EnemyType enemyType, string enemyName, int entityID)
    {
        if (IsServer)
        {
            return;
        }
        onEnemyDead?.Invoke(Utility.GetBaseClassesFromIntArray(playerIDs), areas, enemyType, enemyName, entityID);
    }
}
