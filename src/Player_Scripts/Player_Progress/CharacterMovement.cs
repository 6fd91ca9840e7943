using Unity.Netcode;

/// <summary>
/// Speed of a character, shared by PlayerMovement and EnemyMovement.
/// The speed to move with is baseSpeed + addSpeed; effects change addSpeed.
/// </summary>
public abstract class CharacterMovement : NetworkBehaviour
{
    public NetworkVariable<float> speed = new NetworkVariable<float>(7f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> baseSpeed = new NetworkVariable<float>(7f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> addSpeed = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [ServerRpc]
    public void SetSpeedServerRpc(float newSpeed)
    {
        speed.Value = newSpeed;
    }

    [ServerRpc(RequireOwnership = false)]
    public void AddSpeedServerRpc(float amount)
    {
        addSpeed.Value += amount;
    }
}
