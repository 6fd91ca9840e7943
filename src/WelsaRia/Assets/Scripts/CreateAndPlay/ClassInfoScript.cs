/*
 * Keeps a text field showing the description of the class picked on the class buttons. Each frame
 * it compares the static selection with the last one it saw. It rewrites the text only when the
 * selection changes to a non-null button, so clearing the selection leaves the old text showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClassInfoScript : MonoBehaviour
{
    public Text classInfoText;
    private ClassButton selectedClassButton;

    void Update()
    {
        // Check if the selectedClassButton in ClassButton has changed
        if (ClassButton.selectedClassButton != null && selectedClassButton != ClassButton.selectedClassButton)
        {
            selectedClassButton = ClassButton.selectedClassButton;

            // Set the text to the new class info if a button is selected
            if (selectedClassButton != null)
            {
                classInfoText.text = GetClassInfo(selectedClassButton.playerClass);
            }
        }
    }

    /// <summary>
    /// Maps a class to its display text. Any value outside the three handled classes gets the
    /// default string.
    /// </summary>
    string GetClassInfo(PlayerClass playerClass)
    {
        switch (playerClass)
        {
            case PlayerClass.Fighter:
                return "Embark on the path of \"The Fighter\" and wield your chosen weapon with mastery – be it a colossal two-handed sword, swift dual one-handed blades, or a reliable sword and shield combination.\r\n\r\nExplore different combat styles, from steadfast defense to relentless offense, and even a unique blend of healing powers intertwined with deadly skills. \"The Fighter\" class invites you to embrace the essence of battle, where your choices shape your destiny in the unfolding saga of adventure.";
            case PlayerClass.Mage:
                return "Mage Text PlaceHolder";
            case PlayerClass.Skinchanger:
                return "SkinChanger Text PlaceHolder";
            default:
                return "Unbekannte Klasse";
        }
    }


}
