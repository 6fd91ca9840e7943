/*
 * Holds a tooltip snapshot's icon, text slots and close button; closing destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolTipReferenceSnapShot : MonoBehaviour
{
    public Image icon;
    public Text[] infoTextSpaces;
    public Button CloseButton;

    public void OnCloseButtonClick()
    {
        Destroy(gameObject);
    }
}
