// Replacement for Netcode for GameObjects' NetworkBehaviour: network state of a script, read from its NetworkObject and the NetworkManager.
using UnityEngine;

namespace Unity.Netcode
{
    public abstract class NetworkBehaviour : MonoBehaviour
    {
        // The nearest NetworkObject at or above this script.
        public NetworkObject NetworkObject => GetComponentInParent<NetworkObject>(true);
        public NetworkManager NetworkManager => NetworkManager.Singleton;

        // As in Netcode, the role flags hold only once the object is spawned.
        public bool IsSpawned
        {
            get
            {
                NetworkObject networkObject = NetworkObject;
                return networkObject != null && networkObject.IsSpawned;
            }
        }
        public bool IsServer => IsSpawned && NetworkManager != null && NetworkManager.IsServer;
        public bool IsClient => IsSpawned && NetworkManager != null && NetworkManager.IsClient;
        public bool IsHost => IsSpawned && NetworkManager != null && NetworkManager.IsHost;
        public bool IsOwner => IsSpawned && NetworkObject.IsOwner;
        public ulong OwnerClientId => NetworkObject != null ? NetworkObject.OwnerClientId : 0;

        public virtual void OnNetworkSpawn() { }
        public virtual void OnNetworkDespawn() { }
        public virtual void OnDestroy() { }
    }
}
