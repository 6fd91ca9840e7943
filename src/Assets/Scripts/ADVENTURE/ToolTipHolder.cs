/*
 * Holds the icon and text slots that a tooltip fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolTipHolder : MonoBehaviour
{
    public Image icon;
    public Text[] infoTextArray;
}
