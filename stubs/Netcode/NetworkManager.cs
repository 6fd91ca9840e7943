// Replacement for Netcode for GameObjects' NetworkManager: the session state of this process and its spawned objects.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager Singleton { get; private set; }

        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsHost => IsServer && IsClient;
        public bool IsListening { get; private set; }
        public ulong LocalClientId { get; internal set; }

        internal readonly Dictionary<ulong, NetworkObject> SpawnedObjects = new Dictionary<ulong, NetworkObject>();
        private ulong m_NextNetworkObjectId = 1;

        private void OnEnable()
        {
            if (Singleton == null) Singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        private void OnDestroy()
        {
            if (Singleton == this) Singleton = null;
        }

        // The server spawns the NetworkObjects placed in the loaded scenes.
        public bool StartServer()
        {
            IsServer = IsListening = true;
            LocalClientId = 0;
            foreach (NetworkObject networkObject in FindObjectsOfType<NetworkObject>())
            {
                if (networkObject.IsSpawned) continue;
                networkObject.IsSceneObject = true;
                networkObject.Spawn(true);
            }
            return true;
        }

        public bool StartClient()
        {
            IsClient = IsListening = true;
            return true;
        }

        // Despawns everything; objects spawned at run time are destroyed, scene objects stay.
        public void Shutdown(bool discardMessageQueue = false)
        {
            foreach (NetworkObject networkObject in new List<NetworkObject>(SpawnedObjects.Values))
            {
                networkObject.DespawnLocally(!networkObject.IsSceneObject);
            }
            IsServer = IsClient = IsListening = false;
        }

        internal ulong NextNetworkObjectId() => m_NextNetworkObjectId++;
    }
}
