/*
 * Handles the Escape key. When the esc menu is closed and no input field is selected, Escape first
 * hides every open panel in the list and then shows the esc menu in front. When the menu is
 * already open, Escape closes it.
 */
using UnityEngine;

public class HideShowEscMenu : MonoBehaviour
{
    public bool panelActive;
    public HideShowPanel[] panels;

    private InputManager inputManager;
    public GameObject escMenu;

    public bool escMenuShowing;
    private BringToFront toFront;
    
    public void Start()
    {
        inputManager = GetComponentInParent<InputManager>();
        toFront = GetComponentInParent<Player>().GetComponentInChildren<BringToFront>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Panels are cleared only on the way to opening the menu, so closing the menu leaves
            // them hidden.
            if (!escMenuShowing && !inputManager.inputFieldSelected)
            {
                foreach (var hideShowPanel in panels)
                {
                    if (hideShowPanel.panel.activeSelf)
                    {
                        hideShowPanel.HidePanel();
                    }
                }
            }

            if (escMenuShowing)
            {
                escMenu.SetActive(false);
                escMenuShowing = false;
            }
            else
            {
                if (!inputManager.inputFieldSelected)
                {
                    toFront.BringToFrontFromObject(escMenu);
                    escMenu.SetActive(true);
                    escMenuShowing = true;
                }
            }
        }
    }
}
