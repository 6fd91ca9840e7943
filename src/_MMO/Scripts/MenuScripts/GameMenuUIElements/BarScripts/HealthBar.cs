/*
 * Draws the player's health as two stacked bars every frame. When health drops, the front bar
 * jumps to the new fraction and the red back bar eases down to it; when health rises, the green
 * back bar jumps up and the front bar eases after it. The easing runs on lerpTimer over chipSpeed
 * seconds and is squared, so it starts slowly.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public float lerpTimer;
    public float chipSpeed = 2f;
    public Image frontHealthBar;
    public Image backHealthBar;
    [SerializeField] private Text valueText;

    #region References
    private PlayerStats playerStats;
    #endregion
    private void Start()
    {
        playerStats = GetComponentInParent<PlayerStats>();
    }

    #region UIUpdates
    private void Update()
    {
        UpdateHealthUI();
    }

    public void UpdateHealthUI()
    {
        float fillFront = frontHealthBar.fillAmount;
        float fillBack = backHealthBar.fillAmount;
        // Fill target in the range 0 to 1.
        float hPFraction = (playerStats.GetCurrentHp() / playerStats.GetMaxHP());
        if(fillBack > hPFraction)
        {
            frontHealthBar.fillAmount = hPFraction;
            backHealthBar.color = Color.red;
            lerpTimer += Time.deltaTime;
            float percentComplete = lerpTimer / chipSpeed;
            // Squared progress: after 1 s with chipSpeed 2, 0.5 becomes 0.25.
            percentComplete *= percentComplete;
            // Lerp starts from the current fill each frame, so the bar closes in on the target.
            backHealthBar.fillAmount = Mathf.Lerp(fillBack, hPFraction, percentComplete);
        }

        if (fillFront < hPFraction)
        {
            backHealthBar.color = Color.green;
            backHealthBar.fillAmount = hPFraction;
            lerpTimer += Time.deltaTime;
            float percentComplete = lerpTimer / chipSpeed;
            percentComplete *= percentComplete;
            frontHealthBar.fillAmount = Mathf.Lerp(fillFront, backHealthBar.fillAmount, percentComplete);
        }
        // Shown as current/max.
        valueText.text = string.Format("{0}/{1}", playerStats.GetCurrentHp(), playerStats.GetMaxHP());
    }
    #endregion


}
