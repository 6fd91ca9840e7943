/*
 * Drives a collapsible skill category: its toggle shows or hides every child of the skill panel
 * after the first, rebuilds the layout at once, and swaps the arrow sprite to match. Start syncs
 * the sprite with the toggle's starting state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillCategoryUI : MonoBehaviour
{
    public Text categoryNameText;
    public Toggle toggle;
    public GameObject skillPanel;
    public Image toggleImage;
    public Sprite openSprite;
    public Sprite closeSprite;

    void Start()
    {
        if (toggle != null)
        {
            toggle.onValueChanged.AddListener(OnToggleValueChanged);
        }
        UpdateToggleImage(toggle.isOn);
    }
    void Update()
    {
        
    }
    private void OnToggleValueChanged(bool isOn)
    {
        if (skillPanel != null)
        {
            // The loop starts at 1, so child 0 stays visible whatever the toggle is; every later
            // child follows the toggle.
            for (int i = 1; i < skillPanel.transform.childCount; i++)
            {
                skillPanel.transform.GetChild(i).gameObject.SetActive(isOn);
            }
        }
        // Rebuilding now lets the surrounding layout resize in the same frame rather than on the
        // next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(skillPanel.GetComponent<RectTransform>());
        UpdateToggleImage(isOn);
    }
    private void UpdateToggleImage(bool isOpen)
    {
        if (toggleImage != null)
        {
            // While the panel is open it shows closeSprite, offering to close it; while closed it
            // shows openSprite.
            toggleImage.sprite = isOpen ? closeSprite : openSprite;
        }
    }

    public void SetCategoryName(string name)
    {
        if(categoryNameText != null)
        {
            categoryNameText.text = name;
        }
    }

    public Transform GetSkillContainer()
    {
        return skillPanel.transform;
    }
}
