/*
 * Keeps at most one class button selected through a static reference and writes the chosen class
 * into the CharacterTransport asset loaded from Resources. A button flagged defaultSelected
 * selects itself at Start, and a click deselects the previous button before selecting this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClassButton : MonoBehaviour
{
    public static ClassButton selectedClassButton;
    public PlayerClass playerClass;
    public GameObject selectionInd;
    public bool defaultSelected;

    void Start()
    {
        if (defaultSelected)
        {
            OnClick();
        }
    }

    public void OnClick()
    {
        if (selectedClassButton != null)
        {
            selectedClassButton.Deselect();
        }

        Select();
    }

    void Select()
    {
        CharacterTransport characterTransport = Resources.Load<CharacterTransport>("CharacterTransport/CharacterTransport");

        // If the asset is missing, only the visual selection changes.
        if (characterTransport != null)
        {
            characterTransport.PlayerClass = playerClass;
        }

        selectedClassButton = this;

        if (selectionInd != null)
        {
            selectionInd.SetActive(true);
        }
    }

    void Deselect()
    {
        selectedClassButton = null;

        if (selectionInd != null)
        {
            selectionInd.SetActive(false);
        }
    }
}
