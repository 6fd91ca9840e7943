using Unity.Netcode;
using UnityEngine;

// This class handles skill calculations for the Player character.
public partial class PlayerStatsSkinchanger : PlayerStatsClass
{
}
