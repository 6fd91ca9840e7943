/*
 * Shows one group member's health row: name, role icon, a health bar tinted from green to red, and
 * a dead state at zero health. SetInformation must run first, because it resolves the Player and
 * PlayerStats that every other method reads and subscribes to the stats' health change event. The
 * static group update event reruns SetInformation so the role icon follows role changes, while
 * Update redraws the bar every frame. OnDestroy removes both subscriptions.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class GroupMemberHealthPrefab : MonoBehaviour
{
    public Sprite leadSymbol;
    public Sprite assistSymbol;
    
    public Sprite targetAssistSymbol;
    public Player assignedPlayer;

    public Image HealthBar;
    public Image classImage;
    public Image leadImage;
    public Text playerNameText;

    public Text deadText;

    public PlayerStats playerStats;
    public Text HealthText;

    /// <summary>
    /// Found in the parent hierarchy by SetInformation and used by SetTarget.
    /// </summary>
    private TargetSelection targetSelection;


    public void Start()
    {
        GroupingManager.OnGroupUpdated += UpdateInformation;
    }

    public void SetInformation(int assignedPlayerID, Group currentGroup)
    {
        targetSelection = GetComponentInParent<TargetSelection>();
        assignedPlayer = Utility.FindPlayerScriptByID(assignedPlayerID);
        playerNameText.text = assignedPlayer.characterStatsBaseClass.characterName;
        playerStats = assignedPlayer.GetComponent<PlayerStats>();
        HealthText.text = playerStats.GetCurrentHp() + "HP";
        playerStats.healthChanged += UpdateUI;
        
        // Roles are checked leader first, then helper, then target assist, and each match returns,
        // so a player holding two roles shows only the first; with none the icon is hidden.
        if (currentGroup.groupLeaderID == assignedPlayerID)
        {
            leadImage.sprite = leadSymbol;
            leadImage.gameObject.SetActive(true);
            return;
        }

        if (currentGroup.groupHelperID == assignedPlayerID)
        {
            leadImage.sprite = assistSymbol;
            leadImage.gameObject.SetActive(true);
            return;
        }

        if (currentGroup.targetAssistID == assignedPlayerID && currentGroup.groupLeaderID != assignedPlayerID)
        {
            leadImage.sprite = targetAssistSymbol;
            leadImage.gameObject.SetActive(true);
            return;
        }
        leadImage.gameObject.SetActive(false);
    }
    

    public void UpdateInformation(Group group)
    {
        // The player's BaseClassID serves as the player ID for the lookup inside SetInformation.
        SetInformation(assignedPlayer.characterStatsBaseClass.BaseClassID, group);
    }

    public void Update()
    {
        UpdateUI();
    }

    /// <summary>
    /// Ignores notifications for any ID but the assigned player's, and unlike the parameterless
    /// overload writes the HP value without a percentage.
    /// </summary>
    public void UpdateUI(int ID)
    {
        if (ID != assignedPlayer.characterStatsBaseClass.BaseClassID)
        {
            return;
        }

        if (HealthBar == null)
        {
            return;
        }

        HealthBar.fillAmount = playerStats.currentHealth.Value / playerStats.maxHealth.Value;
        // Calculate the percentage and interpolate the color
        float healthPercentage = (playerStats.currentHealth.Value) / playerStats.maxHealth.Value;
        // The lerp weight is the missing share of health: a ratio of 1 gives pure green, 0 pure
        // red, and 0.25 a colour three quarters of the way to red.
        Color targetColor = Color.Lerp(Color.green, Color.red, 1 - healthPercentage);
        HealthBar.color = targetColor;
        HealthText.text = playerStats.currentHealth.Value.ToString() + "HP";
        
        // At zero health the text is hidden and the bar is forced full and red, so the row reads
        // as dead rather than empty.
        if (playerStats.currentHealth.Value == 0)
        {
            HealthText.gameObject.SetActive(false);
            HealthBar.fillAmount = 1;
            HealthBar.color = Color.red;
            deadText.gameObject.SetActive(true);
            return;
        }

        deadText.gameObject.SetActive(false);
        HealthBar.gameObject.SetActive(true);
    }

    public void UpdateUI()
    {
        // Without PlayerStats the row has nothing to show, so it removes itself.
        if (playerStats == null)
        {
            Destroy(gameObject);
            return;
        }
        
        HealthBar.fillAmount = playerStats.currentHealth.Value / playerStats.maxHealth.Value;
        // Calculate the percentage and interpolate the color
        float healthPercentage = (playerStats.currentHealth.Value) / playerStats.maxHealth.Value;
        Color targetColor = Color.Lerp(Color.green, Color.red, 1 - healthPercentage);
        HealthBar.color = targetColor;
        // For a ratio of 0.25 the percentage part reads "25%".
        HealthText.text = playerStats.currentHealth.Value + "HP - " + Mathf.Round(healthPercentage * 100) + "%";

        if (playerStats.currentHealth.Value == 0)
        {
            HealthText.gameObject.SetActive(false);
            HealthBar.fillAmount = 1;
            HealthBar.color = Color.red;
            deadText.gameObject.SetActive(true);
            return;
        }

        // Undoes the dead state once health is above zero again.
        deadText.gameObject.SetActive(false);
        HealthText.gameObject.SetActive(true);

    }

    public void OnDestroy()
    {
        playerStats.healthChanged -= UpdateUI;
        GroupingManager.OnGroupUpdated -= UpdateInformation;
    }

    public void SetTarget()
    {
        // Clears the previous selection before selecting this member's stats component.
        targetSelection.DeselectTarget();
        targetSelection.SetSelectedTarget(assignedPlayer.GetComponent<CharacterStatsBaseClass>());
    }
}
