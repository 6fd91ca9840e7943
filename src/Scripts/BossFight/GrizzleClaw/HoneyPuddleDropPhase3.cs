/*
 * A network component that declares a controller field and an instance-manager field and nothing
 * else.
 */
using Unity.Netcode;
using UnityEngine;

public class HoneyPuddleDropPhase3 : NetworkBehaviour
{
    GrizzleClawBossFightController Controller;
    InstanceManager grizzlyCave;
}
