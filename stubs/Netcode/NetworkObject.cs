// Replacement for Netcode for GameObjects' NetworkObject: identity, owner and spawn state of a networked GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkObject : MonoBehaviour
    {
        public ulong NetworkObjectId { get; internal set; }
        public ulong OwnerClientId { get; internal set; }
        public bool IsSpawned { get; internal set; }
        public bool IsOwner => NetworkManager.Singleton != null && OwnerClientId == NetworkManager.Singleton.LocalClientId;
        public bool IsLocalPlayer => IsPlayerObject && IsOwner;

        internal bool IsPlayerObject { get; set; }
        internal bool IsSceneObject { get; set; }

        // Where an in-scene object sits in the scene, the same on every peer.
        internal string m_SceneKey;
        // The scripts this object carries, fixed when first asked for: an RPC or a value names one by its index.
        private List<NetworkBehaviour> m_Behaviours;
        internal List<NetworkBehaviour> Behaviours => m_Behaviours ??= ChildNetworkBehaviours();
        // The parent last sent to the clients.
        internal ulong m_SentParentId;

        /// <summary>
        /// destroyWithScene is ignored in this stub; in Netcode it decides whether the object is
        /// destroyed when its scene unloads.
        /// </summary>
        public void Spawn(bool destroyWithScene = false)
        {
            NetworkManager manager = NetworkManager.Singleton;
            if (manager == null || !manager.IsServer) throw new InvalidOperationException("Only the server can spawn " + name);
            SpawnLocally(manager, manager.NextNetworkObjectId(), NetworkManager.ServerClientId, false);
            manager.SendSpawn(this);
        }

        public void Despawn(bool destroy = true)
        {
            if (!IsSpawned) return;
            NetworkManager.Singleton?.SendDespawn(this, destroy);
            DespawnLocally(destroy);
        }

        internal void SpawnLocally(NetworkManager manager, ulong networkObjectId, ulong ownerClientId, bool playerObject)
        {
            NetworkObjectId = networkObjectId;
            OwnerClientId = ownerClientId;
            IsPlayerObject = playerObject;
            IsSpawned = true;
            manager.SpawnedObjects[networkObjectId] = this;
            foreach (NetworkBehaviour behaviour in Behaviours)
            {
                try { behaviour.OnNetworkSpawn(); }
                catch (Exception exception) { Debug.LogException(exception); }
            }
        }

        // OnNetworkDespawn runs while the object still counts as spawned, as in Netcode.
        internal void DespawnLocally(bool destroy)
        {
            foreach (NetworkBehaviour behaviour in Behaviours)
            {
                try { behaviour.OnNetworkDespawn(); }
                catch (Exception exception) { Debug.LogException(exception); }
            }
            IsSpawned = false;
            NetworkManager manager = NetworkManager.Singleton;
            if (manager != null) manager.SpawnedObjects.Remove(NetworkObjectId);
            if (destroy) Destroy(gameObject);
        }

        // The behaviours this object owns: those in its hierarchy not under a nested NetworkObject.
        private List<NetworkBehaviour> ChildNetworkBehaviours()
        {
            List<NetworkBehaviour> behaviours = new List<NetworkBehaviour>();
            foreach (NetworkBehaviour behaviour in GetComponentsInChildren<NetworkBehaviour>(true))
            {
                if (behaviour.NetworkObject == this) behaviours.Add(behaviour);
            }
            return behaviours;
        }

        // Destroying a spawned object despawns it; on the server, the clients destroy their copy.
        private void OnDestroy()
        {
            if (!IsSpawned) return;
            NetworkManager.Singleton?.SendDespawn(this, true);
            DespawnLocally(false);
        }
    }
}
