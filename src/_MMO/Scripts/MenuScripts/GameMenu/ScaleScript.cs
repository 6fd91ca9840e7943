/*
 * Lets the player enlarge or shrink one UI panel in steps of 0.05 between 0.5 and 1.5, and
 * remembers the scale per panel name in PlayerPrefs. Start loads the saved scale and shows it.
 * Increase and Decrease apply a step only if the result stays in range, then save, refresh the
 * label and let an attached DraggableUIPanel reposition itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleScript : MonoBehaviour
{
    public GameObject PanelToScale;
    public Text ScaleValue;
    private DraggableUIPanel panel;

    private float minScale = 0.5f;
    private float maxScale = 1.5f;
    private float scaleIncrement = 0.05f;

    void Start()
    {
        panel = PanelToScale.GetComponent<DraggableUIPanel>();
        LoadScale();
        UpdateScaleText();
    }

    private void UpdateScaleText()
    {
        // Shows only the x scale with two decimals, for example "1.05".
        ScaleValue.text = PanelToScale.transform.localScale.x.ToString("F2");
    }

    public void Increase()
    {
        // Scales x and y together and leaves z unchanged; 1.00 becomes 1.05.
        Vector3 newScale = PanelToScale.transform.localScale + new Vector3(scaleIncrement, scaleIncrement, 0);
        if (newScale.x <= maxScale && newScale.y <= maxScale)
        {
            PanelToScale.transform.localScale = newScale;
            SaveScale();
            UpdateScaleText();
            if(panel != null)
            {
                panel.UpdateOwnPosition();
            }
        }
    }

    public void Decrease()
    {
        Vector3 newScale = PanelToScale.transform.localScale - new Vector3(scaleIncrement, scaleIncrement, 0);
        if (newScale.x >= minScale && newScale.y >= minScale)
        {
            PanelToScale.transform.localScale = newScale;
            SaveScale();
            UpdateScaleText();
            if (panel != null)
            {
                panel.UpdateOwnPosition();
            }

        }
    }

    private void SaveScale()
    {
        // One PlayerPrefs entry per panel, named "<panel name>_Scale".
        string name = PanelToScale.name + "_Scale";
        float savedScale = Mathf.Clamp(PanelToScale.transform.localScale.x, minScale, maxScale);
        PlayerPrefs.SetFloat(name, savedScale);
        PlayerPrefs.Save();
    }

    private void LoadScale()
    {
        float savedScale = PlayerPrefs.GetFloat(PanelToScale.name + "_Scale", 1f); // Default to 1
        // The stored value is clamped on load, so a stored 2.0 becomes 1.5, and z is set to 1.
        PanelToScale.transform.localScale = new Vector3(Mathf.Clamp(savedScale, minScale, maxScale), Mathf.Clamp(savedScale, minScale, maxScale), 1);
        if (panel != null)
        {
            panel.UpdateOwnPosition();
        }

    }
}
