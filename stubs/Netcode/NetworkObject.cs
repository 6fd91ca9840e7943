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

        public void Spawn(bool destroyWithScene = false)
        {
            NetworkManager manager = NetworkManager.Singleton;
            if (manager == null || !manager.IsServer) throw new InvalidOperationException("Only the server can spawn " + name);
            SpawnLocally(manager, manager.NextNetworkObjectId());
        }

        public void Despawn(bool destroy = true)
        {
            if (IsSpawned) DespawnLocally(destroy);
        }

        internal void SpawnLocally(NetworkManager manager, ulong networkObjectId)
        {
            NetworkObjectId = networkObjectId;
            IsSpawned = true;
            manager.SpawnedObjects[networkObjectId] = this;
            foreach (NetworkBehaviour behaviour in ChildNetworkBehaviours())
            {
                try { behaviour.OnNetworkSpawn(); }
                catch (Exception exception) { Debug.LogException(exception); }
            }
        }

        // OnNetworkDespawn runs while the object still counts as spawned, as in Netcode.
        internal void DespawnLocally(bool destroy)
        {
            foreach (NetworkBehaviour behaviour in ChildNetworkBehaviours())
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

        // Destroying a spawned object despawns it.
        private void OnDestroy()
        {
            if (IsSpawned) DespawnLocally(false);
        }
    }
}
