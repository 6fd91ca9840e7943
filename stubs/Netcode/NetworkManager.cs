// Replacement for Netcode for GameObjects' NetworkManager: the session of this process (a dedicated server or a client), its
// spawned objects, and the transport: TCP on the loopback address, each message an int length and its bytes. Network threads
// only read; what they receive runs on the main thread in Update, and the server sends changed network variables in LateUpdate.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkConfig
    {
        // Spawned by the server for each client that connects, owned by that client.
        public GameObject PlayerPrefab;
    }

    public class NetworkManager : MonoBehaviour
    {
        public const ulong ServerClientId = 0;
        // The port the server listens on and the clients connect to, on 127.0.0.1.
        public static int Port = 7777;

        public static NetworkManager Singleton { get; private set; }
        public NetworkConfig NetworkConfig = new NetworkConfig();

        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsHost => IsServer && IsClient;
        public bool IsListening { get; private set; }
        public ulong LocalClientId { get; internal set; }

        internal readonly Dictionary<ulong, NetworkObject> SpawnedObjects = new Dictionary<ulong, NetworkObject>();
        private ulong m_NextNetworkObjectId = 1;

        private enum Message : byte { Welcome, Spawn, Despawn, Parent, Value, Rpc }

        // A connection: on the server one per client, on a client the one to the server.
        private class Peer
        {
            public ulong Id;
            public TcpClient Tcp;
        }

        private TcpListener m_Listener;
        private readonly List<Peer> m_Peers = new List<Peer>();
        private ulong m_NextClientId = 1;
        private readonly ConcurrentQueue<Action> m_Received = new ConcurrentQueue<Action>();
        // On a client, the in-scene objects by their scene key, found when the server first names one.
        private Dictionary<string, NetworkObject> m_SceneObjects;

        // Netcode takes in what arrived before the scripts' Updates, so they all see one state in a frame.
        static NetworkManager() => EngineLoop.executionOrder[typeof(NetworkManager)] = int.MinValue;

        private void OnEnable()
        {
            if (Singleton == null) Singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        private void OnDestroy()
        {
            if (IsListening) Shutdown();
            if (Singleton == this) Singleton = null;
        }

        // Listens on 127.0.0.1:Port and spawns the NetworkObjects placed in the loaded scenes.
        public bool StartServer()
        {
            if (IsListening) { Debug.LogWarning("Cannot start a server while an instance is already running"); return false; }
            try
            {
                m_Listener = new TcpListener(IPAddress.Loopback, Port);
                m_Listener.Start();
            }
            catch (SocketException exception)
            {
                Debug.LogError($"The server cannot listen on 127.0.0.1:{Port}: {exception.Message}");
                m_Listener = null;
                return false;
            }
            IsServer = IsListening = true;
            LocalClientId = ServerClientId;
            Debug.Log($"Server listening on {m_Listener.LocalEndpoint}");
            foreach (KeyValuePair<string, NetworkObject> sceneObject in SceneObjects())
            {
                if (!sceneObject.Value.isActiveAndEnabled) continue;
                sceneObject.Value.IsSceneObject = true;
                sceneObject.Value.m_SceneKey = sceneObject.Key;
                sceneObject.Value.SpawnLocally(this, NextNetworkObjectId(), ServerClientId, false);
            }
            TcpListener listener = m_Listener;
            Run(() =>
            {
                while (true)
                {
                    TcpClient tcp = listener.AcceptTcpClient();
                    m_Received.Enqueue(() => Connected(tcp));
                }
            });
            return true;
        }

        // Connects to the server on 127.0.0.1:Port; the server then sends the client its id and every spawned object.
        public bool StartClient()
        {
            if (IsListening) { Debug.LogWarning("Cannot start a client while an instance is already running"); return false; }
            TcpClient tcp = new TcpClient();
            try { tcp.Connect(IPAddress.Loopback, Port); }
            catch (SocketException exception)
            {
                Debug.LogError($"The client cannot connect to 127.0.0.1:{Port}: {exception.Message}");
                tcp.Dispose();
                return false;
            }
            IsClient = IsListening = true;
            Debug.Log($"Client connecting to 127.0.0.1:{Port}");
            Open(new Peer { Id = ServerClientId, Tcp = tcp });
            return true;
        }

        // Closes the connections and despawns everything; objects spawned at run time are destroyed, scene objects stay.
        public void Shutdown(bool discardMessageQueue = false)
        {
            m_Listener?.Stop();
            m_Listener = null;
            foreach (Peer peer in m_Peers) peer.Tcp.Close();
            m_Peers.Clear();
            m_Received.Clear();
            foreach (NetworkObject networkObject in new List<NetworkObject>(SpawnedObjects.Values))
            {
                networkObject.DespawnLocally(!networkObject.IsSceneObject);
            }
            m_SceneObjects = null;
            IsServer = IsClient = IsListening = false;
        }

        internal ulong NextNetworkObjectId() => m_NextNetworkObjectId++;

        // What arrived before this frame; what arrives meanwhile waits for the next, when the objects spawned now have started.
        private void Update()
        {
            for (int count = m_Received.Count; count > 0 && m_Received.TryDequeue(out Action received); count--)
            {
                try { received(); }
                catch (Exception exception) { Debug.LogException(exception); }
            }
        }

        // The server sends the values and parents that changed since they were last sent.
        private void LateUpdate()
        {
            if (!IsServer || m_Peers.Count == 0) return;
            foreach (NetworkObject networkObject in SpawnedObjects.Values)
            {
                SendParent(networkObject);
                for (int b = 0; b < networkObject.Behaviours.Count; b++)
                {
                    List<NetworkVariableBase> variables = networkObject.Behaviours[b].NetworkVariables();
                    for (int v = 0; v < variables.Count; v++)
                    {
                        byte[] bytes = variables[v]?.Bytes();
                        if (bytes == null || variables[v].m_Sent != null && bytes.AsSpan().SequenceEqual(variables[v].m_Sent)) continue;
                        variables[v].m_Sent = bytes;
                        Send(Message.Value, w =>
                        {
                            w.Write(networkObject.NetworkObjectId);
                            w.Write(b);
                            w.Write(v);
                            WriteBytes(w, bytes);
                        });
                    }
                }
            }
        }

        // A new client: its id, every spawned object (parents first), then its player object, spawned for everyone.
        private void Connected(TcpClient tcp)
        {
            if (!IsServer)
            {
                tcp.Close();
                return;
            }
            LateUpdate();
            Peer peer = new Peer { Id = m_NextClientId++, Tcp = tcp };
            Open(peer);
            Debug.Log($"Client {peer.Id} connected");
            Send(Message.Welcome, w => w.Write(peer.Id), peer);
            foreach (NetworkObject networkObject in SpawnedObjects.Values.OrderBy(Depth).ThenBy(o => o.NetworkObjectId))
            {
                Send(Message.Spawn, w => WriteSpawn(w, networkObject), peer);
            }
            if (NetworkConfig.PlayerPrefab == null) return;
            NetworkObject player = Instantiate(NetworkConfig.PlayerPrefab).GetComponent<NetworkObject>();
            player.SpawnLocally(this, NextNetworkObjectId(), peer.Id, true);
            SendSpawn(player);
        }

        // A lost connection: the server despawns the client's player; a client ends its session.
        private void Disconnected(Peer peer)
        {
            if (!m_Peers.Remove(peer)) return;
            peer.Tcp.Close();
            if (!IsServer)
            {
                Debug.Log("Disconnected from the server");
                Shutdown();
                return;
            }
            Debug.Log($"Client {peer.Id} disconnected");
            foreach (NetworkObject networkObject in SpawnedObjects.Values.Where(o => o.IsPlayerObject && o.OwnerClientId == peer.Id).ToList())
            {
                networkObject.Despawn();
            }
        }

        private void Receive(Peer peer, BinaryReader r)
        {
            Message message = (Message)r.ReadByte();
            if (IsServer && message != Message.Rpc) return;
            NetworkObject networkObject;
            switch (message)
            {
                case Message.Welcome:
                    LocalClientId = r.ReadUInt64();
                    Debug.Log($"Connected to the server as client {LocalClientId}");
                    break;
                case Message.Spawn:
                    ReceiveSpawn(r);
                    break;
                case Message.Despawn:
                    if (SpawnedObjects.TryGetValue(r.ReadUInt64(), out networkObject)) networkObject.DespawnLocally(r.ReadBoolean());
                    break;
                case Message.Parent:
                    if (!SpawnedObjects.TryGetValue(r.ReadUInt64(), out networkObject)) break;
                    networkObject.transform.SetParent(Find(r.ReadUInt64()), false);
                    networkObject.transform.localPosition = (Vector3)Wire.Read(r, typeof(Vector3));
                    networkObject.transform.localRotation = (Quaternion)Wire.Read(r, typeof(Quaternion));
                    break;
                case Message.Value:
                    if (!SpawnedObjects.TryGetValue(r.ReadUInt64(), out networkObject)) break;
                    NetworkBehaviour behaviour = networkObject.Behaviours[r.ReadInt32()];
                    behaviour.NetworkVariables()[r.ReadInt32()].Read(new BinaryReader(new MemoryStream(ReadBytes(r))));
                    break;
                case Message.Rpc:
                    ReceiveRpc(peer, r);
                    break;
            }
        }

        // Spawn on a client: an in-scene object is found by its key, a runtime one made from its prefab; values come before OnNetworkSpawn.
        private void ReceiveSpawn(BinaryReader r)
        {
            ulong id = r.ReadUInt64(), ownerClientId = r.ReadUInt64();
            bool playerObject = r.ReadBoolean();
            string sceneKey = r.ReadString(), prefabName = r.ReadString();
            Transform parent = Find(r.ReadUInt64());
            Vector3 position = (Vector3)Wire.Read(r, typeof(Vector3));
            Quaternion rotation = (Quaternion)Wire.Read(r, typeof(Quaternion));
            NetworkObject networkObject = null;
            if (sceneKey != "")
            {
                m_SceneObjects ??= SceneObjects();
                if (m_SceneObjects.TryGetValue(sceneKey, out networkObject)) networkObject.IsSceneObject = true;
            }
            else if (FindPrefab(prefabName) is GameObject prefab)
            {
                networkObject = Instantiate(prefab, position, rotation, parent).GetComponent<NetworkObject>();
            }
            if (networkObject == null)
            {
                Debug.LogError($"The client cannot spawn {(sceneKey != "" ? "the scene object " + sceneKey : "the prefab " + prefabName)}");
                return;
            }
            foreach (NetworkBehaviour behaviour in networkObject.Behaviours)
            {
                List<NetworkVariableBase> variables = behaviour.NetworkVariables();
                for (int v = 0, count = r.ReadInt32(); v < count; v++)
                {
                    byte[] bytes = ReadBytes(r);
                    if (bytes.Length > 0) variables[v].Read(new BinaryReader(new MemoryStream(bytes)));
                }
            }
            networkObject.SpawnLocally(this, id, ownerClientId, playerObject);
        }

        private void ReceiveRpc(Peer peer, BinaryReader r)
        {
            if (!SpawnedObjects.TryGetValue(r.ReadUInt64(), out NetworkObject networkObject)) return;
            NetworkBehaviour behaviour = networkObject.Behaviours[r.ReadInt32()];
            MethodBase method = behaviour.GetType().Module.ResolveMethod(r.ReadInt32());
            object[] args = Array.ConvertAll(method.GetParameters(), p => p.ParameterType == typeof(ServerRpcParams)
                ? new ServerRpcParams { Receive = { SenderClientId = peer.Id } } : Wire.Read(r, p.ParameterType));
            ServerRpcAttribute serverRpc = method.GetCustomAttribute<ServerRpcAttribute>();
            if (IsServer && (serverRpc == null || serverRpc.RequireOwnership && networkObject.OwnerClientId != peer.Id))
            {
                Debug.LogWarning($"Client {peer.Id} may not call {method.Name} on {networkObject.name}");
                return;
            }
            behaviour.InvokeRpc(method, args);
        }

        // A ServerRpc from a client to the server, or a ClientRpc from the server to every client.
        internal void SendRpc(NetworkBehaviour behaviour, MethodBase method, object[] args)
        {
            NetworkObject networkObject = behaviour.NetworkObject;
            int index = networkObject.Behaviours.IndexOf(behaviour);
            if (index < 0)
            {
                Debug.LogError($"{method.Name}: {behaviour.GetType().Name} was added to {networkObject.name} after it spawned");
                return;
            }
            SendParents();
            ParameterInfo[] parameters = method.GetParameters();
            Send(Message.Rpc, w =>
            {
                w.Write(networkObject.NetworkObjectId);
                w.Write(index);
                w.Write(method.MetadataToken);
                for (int i = 0; i < parameters.Length; i++) Wire.Write(w, args[i], parameters[i].ParameterType);
            });
        }

        internal void SendSpawn(NetworkObject networkObject)
        {
            SendParents();
            Send(Message.Spawn, w => WriteSpawn(w, networkObject));
        }

        internal void SendDespawn(NetworkObject networkObject, bool destroy)
        {
            if (!IsServer) return;
            SendParents();
            Send(Message.Despawn, w =>
            {
                w.Write(networkObject.NetworkObjectId);
                w.Write(destroy);
            });
        }

        // What a client needs to make the object: its identity, where it is, and the current value of each network variable.
        private void WriteSpawn(BinaryWriter w, NetworkObject networkObject)
        {
            w.Write(networkObject.NetworkObjectId);
            w.Write(networkObject.OwnerClientId);
            w.Write(networkObject.IsPlayerObject);
            w.Write(networkObject.m_SceneKey ?? "");
            w.Write(networkObject.name.Replace("(Clone)", ""));
            w.Write(networkObject.m_SentParentId = ParentId(networkObject));
            Wire.Write(w, networkObject.transform.position, typeof(Vector3));
            Wire.Write(w, networkObject.transform.rotation, typeof(Quaternion));
            foreach (NetworkBehaviour behaviour in networkObject.Behaviours)
            {
                List<NetworkVariableBase> variables = behaviour.NetworkVariables();
                w.Write(variables.Count);
                foreach (NetworkVariableBase variable in variables)
                {
                    byte[] bytes = variable?.Bytes() ?? new byte[0];
                    if (variable != null) variable.m_Sent = bytes;
                    WriteBytes(w, bytes);
                }
            }
        }

        // Parent changes go out before any later message, as Netcode sends them when they happen.
        private void SendParents()
        {
            if (!IsServer || m_Peers.Count == 0) return;
            foreach (NetworkObject networkObject in SpawnedObjects.Values) SendParent(networkObject);
        }

        private void SendParent(NetworkObject networkObject)
        {
            ulong parentId = ParentId(networkObject);
            if (parentId == networkObject.m_SentParentId) return;
            networkObject.m_SentParentId = parentId;
            Send(Message.Parent, w =>
            {
                w.Write(networkObject.NetworkObjectId);
                w.Write(parentId);
                Wire.Write(w, networkObject.transform.localPosition, typeof(Vector3));
                Wire.Write(w, networkObject.transform.localRotation, typeof(Quaternion));
            });
        }

        // The spawned NetworkObject right above this one (0: none).
        private static ulong ParentId(NetworkObject networkObject)
        {
            Transform parent = networkObject.transform.parent;
            NetworkObject above = parent != null ? parent.GetComponent<NetworkObject>() : null;
            return above != null && above.IsSpawned ? above.NetworkObjectId : 0;
        }

        private static int Depth(NetworkObject networkObject)
        {
            int depth = 0;
            for (Transform t = networkObject.transform.parent; t != null; t = t.parent) depth++;
            return depth;
        }

        private Transform Find(ulong networkObjectId) =>
            SpawnedObjects.TryGetValue(networkObjectId, out NetworkObject networkObject) ? networkObject.transform : null;

        // A prefab by its name in the host's registry (or its own name), or the player prefab.
        private GameObject FindPrefab(string name)
        {
            if (Resources.prefabs.TryGetValue(name, out GameObject prefab)) return prefab;
            prefab = Resources.prefabs.Values.FirstOrDefault(p => p != null && p.name == name);
            return prefab != null ? prefab : NetworkConfig.PlayerPrefab != null && NetworkConfig.PlayerPrefab.name == name ? NetworkConfig.PlayerPrefab : null;
        }

        // The in-scene NetworkObjects not yet spawned, each under its path of names and its place among objects of the same path.
        private static Dictionary<string, NetworkObject> SceneObjects()
        {
            Dictionary<string, NetworkObject> found = new Dictionary<string, NetworkObject>();
            foreach (NetworkObject networkObject in FindObjectsOfType<NetworkObject>(true))
            {
                if (networkObject.IsSpawned) continue;
                string path = networkObject.name;
                for (Transform t = networkObject.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
                int n = 0;
                while (found.ContainsKey(path + "#" + n)) n++;
                found[path + "#" + n] = networkObject;
            }
            return found;
        }

        // Starts reading a connection: each message is handled on the main thread, and so is its end.
        private void Open(Peer peer)
        {
            peer.Tcp.NoDelay = true;
            m_Peers.Add(peer);
            Run(() =>
            {
                try
                {
                    BinaryReader reader = new BinaryReader(peer.Tcp.GetStream());
                    while (true)
                    {
                        BinaryReader message = new BinaryReader(new MemoryStream(ReadBytes(reader)));
                        m_Received.Enqueue(() => Receive(peer, message));
                    }
                }
                finally
                {
                    m_Received.Enqueue(() => Disconnected(peer));
                }
            });
        }

        // A background thread; it ends when its socket is closed.
        private static void Run(Action loop)
        {
            new Thread(() =>
            {
                try { loop(); }
                catch (Exception exception) when (exception is IOException || exception is SocketException || exception is ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        // One message to a peer, or to every peer: the client's one is the server.
        private void Send(Message message, Action<BinaryWriter> write, Peer to = null)
        {
            if (m_Peers.Count == 0) return;
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(0);
            w.Write((byte)message);
            write(w);
            w.Seek(0, SeekOrigin.Begin);
            w.Write((int)stream.Length - 4);
            foreach (Peer peer in to != null ? new List<Peer> { to } : m_Peers)
            {
                try { peer.Tcp.GetStream().Write(stream.GetBuffer(), 0, (int)stream.Length); }
                catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException || exception is InvalidOperationException) { }
            }
        }

        private static void WriteBytes(BinaryWriter w, byte[] bytes)
        {
            w.Write(bytes.Length);
            w.Write(bytes);
        }

        private static byte[] ReadBytes(BinaryReader r)
        {
            int length = r.ReadInt32();
            byte[] bytes = r.ReadBytes(length);
            if (bytes.Length < length) throw new EndOfStreamException();
            return bytes;
        }
    }
}
