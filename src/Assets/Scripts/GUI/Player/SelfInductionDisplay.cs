/*
 * Shows a cast-progress bar for the character this object sits under, reading that character's
 * stats every frame. The panel appears only while the attack state is Inducting and some time has
 * elapsed; otherwise HideBar resets and hides it. Fill, label and colour are all rebuilt from the
 * stats each frame, so nothing is cached between frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelfInductionDisplay : MonoBehaviour
{
    public Image inductionBar;
    public Text inductionName;
    public GameObject inductionPanel;
    /// <summary>
    /// Found once in Start from the parent chain; while it is null, Update does nothing.
    /// </summary>
    CharacterStatsBaseClass characterStats;

    // Start is called before the first frame update
    void Start()
    {
        characterStats = GetComponentInParent<CharacterStatsBaseClass>();
    }

    // Update is called once per frame
    void Update()
    {
        if (characterStats == null)
        {
            return;
        }
        if (characterStats.attackState.Value != AttackStates.Inducting)
        {
            HideBar();
            return;
        }
        // An elapsed time of zero is treated as not started, so the bar stays hidden for that
        // frame.
        if (characterStats.InductionElapsedTime.Value != 0)
        {
            // The fill is the elapsed fraction: 1.5 elapsed of a 3 second induction gives 0.5.
            inductionBar.fillAmount = characterStats.InductionElapsedTime.Value / characterStats.InductionTime.Value;
            inductionName.text = characterStats.InductionSkillName.Value.ToString();
            // The colour marks whether the induction can be interrupted: yellow if so, grey if
            // not.
            if (characterStats.inductionInterruptable.Value == true)
            {
                inductionBar.color = Color.yellow;
            }
            else
            {
                inductionBar.color = Color.grey;
            }
            if (!inductionPanel.activeSelf)
            {
                inductionPanel.SetActive(true);
            }
        }
        else
        {
            HideBar();
        }
    }
    public void HideBar()
    {
        // The fill is reset to full, so a bar shown later never starts from a stale fraction.
        inductionBar.fillAmount = 1;
        inductionName.text = "";
        inductionPanel.SetActive(false);
    }
}
