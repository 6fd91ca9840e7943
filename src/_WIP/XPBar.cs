/*
 * Shows the player's experience progress. Every frame the bar fill is set to current XP over the
 * XP needed for the next level. The text shows "current/needed", or "LevelCap Reached" at the
 * level cap, and a second text shows the current level.
 */
using UnityEngine;
using UnityEngine.UI;

public class XPBar : MonoBehaviour
{
    [Header("UI")]
    public Image backXpBar;
    [SerializeField] private Text valueText;
    [SerializeField] private Text levelText;

    #region References
    private PlayerLevel playerLevel;
    #endregion
    private void Start()
    {
        playerLevel = GetComponentInParent<PlayerLevel>();
        backXpBar.fillAmount = 0;
        UpdateXpUI();
    }

    #region UIUpdates
    private void Update()
    {
        UpdateXpUI();
    }

    public void UpdateXpUI()
    {
        float xpFraction = playerLevel.GetCurrentXP() / playerLevel.GetXpToNextLevel();
        // Writes the fill only when it differs from the current one.
        if(backXpBar.fillAmount != xpFraction)
        {
            backXpBar.fillAmount = xpFraction;
        }
        // Exact equality, so only a level equal to the cap shows the cap text.
        if(playerLevel.GetCurrentLevel() == playerLevel.GetLevelCap())
        {
            valueText.text = "LevelCap Reached";
        }
        else
        {
            valueText.text = string.Format("{0}/{1}", playerLevel.GetCurrentXP(), playerLevel.GetXpToNextLevel());
        }
        levelText.text = string.Format("{0}", playerLevel.GetCurrentLevel());
        
    }
    #endregion


}
