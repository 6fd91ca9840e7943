/*
 * Shows the player's available and total trait points in UI text every frame. It also raises
 * traitsChanged on clients when one of this player's traits changes.
 */
using System;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class TraitPointsInLines : NetworkBehaviour
{
    public Text availableTraitPoints;
    public Text TraitPoints;

    public Image BlueSlider;
    public Image GreenSlider;
    public Image RedSlider;

    private PlayerLevel playerLevel;

    // Event for when the trait point changes
    public Action<int> traitsChanged;

    private TraitPointManager traitsPointManager;
    void Start()
    {
        playerLevel = GetComponentInParent<PlayerLevel>();
        traitsPointManager = GetComponentInParent<TraitPointManager>();
    }

    [ClientRpc]
    public void InvokeTraitChangeEventClientRpc(int id)
    {
        // Ignores calls tagged with another player's BaseClassID.
        if (id != playerLevel.GetComponent<CharacterStatsBaseClass>().BaseClassID)
            return;

        // Trigger the event on clients
        traitsChanged?.Invoke(1);
    }

    void Update()
    {
        // Subtracts the manager's clientChangedTraitPoints from the available count; for example,
        // 5 available and 2 changed shows 3.
        availableTraitPoints.text = $"available TraitPoints: {playerLevel.GetAvailableTraitPoints() - traitsPointManager.clientChangedTraitPoints}";
        TraitPoints.text = $"total TraitPoints: {playerLevel.GetTotalTraitPoints()}";
    }
}
