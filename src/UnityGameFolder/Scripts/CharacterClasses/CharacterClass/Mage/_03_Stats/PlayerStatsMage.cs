using UnityEngine;
using Unity.Netcode;
using Unity.Collections;
using UnityEngine.UI;

public class PlayerStatsMage : PlayerStatsClass
{
}
