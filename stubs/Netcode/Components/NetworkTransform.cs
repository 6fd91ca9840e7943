// Replacement for Netcode for GameObjects' NetworkTransform: the authority's position and rotation, copied to the other peers
// (the server's; with AuthorityMode Owner the owning client's, sent to the server and from there to the other clients).
using System.Reflection;
using UnityEngine;

namespace Unity.Netcode.Components
{
    public class NetworkTransform : NetworkBehaviour
    {
        public enum AuthorityModes { Server, Owner }

        public AuthorityModes AuthorityMode;

        private NetworkVariable<Vector3> m_Position = new NetworkVariable<Vector3>();
        private NetworkVariable<Quaternion> m_Rotation = new NetworkVariable<Quaternion>(Quaternion.identity);

        private bool IsAuthority => AuthorityMode == AuthorityModes.Owner ? IsOwner : IsServer;

        public override void OnNetworkSpawn()
        {
            if (IsServer) SetState(transform.position, transform.rotation);
        }

        private void LateUpdate()
        {
            if (!IsSpawned) return;
            if (!IsAuthority)
            {
                transform.position = m_Position.Value;
                transform.rotation = m_Rotation.Value;
            }
            else if (transform.position != m_Position.Value || !transform.rotation.Equals(m_Rotation.Value))
            {
                SetState(transform.position, transform.rotation);
                if (!IsServer) SetStateServerRpc(transform.position, transform.rotation);
            }
        }

        private void SetState(Vector3 position, Quaternion rotation)
        {
            m_Position.Value = position;
            m_Rotation.Value = rotation;
        }

        // An RPC as the weaver makes them (this assembly is not woven): it asks first whether to send the call.
        [ServerRpc]
        private void SetStateServerRpc(Vector3 position, Quaternion rotation)
        {
            if (__Rpc(this, MethodBase.GetCurrentMethod().MethodHandle, new object[] { position, rotation })) return;
            SetState(position, rotation);
        }
    }
}
