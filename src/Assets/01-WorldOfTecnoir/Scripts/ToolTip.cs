using System.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class ToolTipManager : NetworkBehaviour
{
    public GameObject toolTip;
    protected PlayerLevel playerLevel;
    protected BringToFront toFront;

    public virtual void Start()
    {
        playerLevel = GetComponentInParent<PlayerLevel>();
        toFront = GetComponentInChildren<BringToFront>();
        // Start destroys whatever toolTip was assigned, so a fresh one must be set before showing.
        HideTooltip();

    }

    /// <summary>
    /// The tooltip is activated so its layout can be measured, but it is parked far off screen
    /// until its size is known and the final position is set.
    /// </summary>
    public IEnumerator UpdateLayoutDelayed()
    {
        // Setze die Tooltip-Position außerhalb des sichtbaren Bereichs und aktiviere ihn
        toolTip.transform.position = new Vector2(-10000f, -10000f);
        toolTip.SetActive(true);

        // Waits several frames before and after the forced rebuild. The size read in
        // CalculateTooltipPosition depends on this wait.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;

        // Erzwinge das Layout-Rebuild
        LayoutRebuilder.ForceRebuildLayoutImmediate(toolTip.GetComponent<RectTransform>());

        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;

        // Berechne die neue Position unter Berücksichtigung der Bildschirmgrenzen
        Vector2 tooltipPosition = CalculateTooltipPosition(toolTip.GetComponent<RectTransform>());

        // Setze die berechnete Position im Tooltip
        toolTip.transform.position = tooltipPosition;

        // Zeige den Tooltip
        ShowTooltip();
    }

    public Vector2 CalculateTooltipPosition(RectTransform tooltipRectTransform)
    {
        Vector2 mousePosition = Input.mousePosition;
        Vector2 tooltipSize = tooltipRectTransform.rect.size;

        // Berechne Offset basierend auf der Skalierung des Elternobjekts
        float offsetX = 300 * toolTip.transform.parent.localScale.x;
        float offsetY = 200 * toolTip.transform.parent.localScale.y;

        // Ausgangsposition des Tooltips
        mousePosition.x += offsetX;
        mousePosition.y -= offsetY;

        // Halte den Tooltip innerhalb der Bildschirmgrenzen
        return ClampTooltipPosition(tooltipSize, mousePosition, offsetX, offsetY);
    }

    /// <summary>
    /// Treats position as the tooltip's top-left corner. Overflow on the right flips it to the
    /// cursor's left; for example, with screen width 1920, width 400, x 1700 and offset 300, x
    /// becomes 1100. The result is then clamped to keep the whole box on screen.
    /// </summary>
    public Vector2 ClampTooltipPosition(Vector2 tooltipSize, Vector2 position, float offsetX, float offsetY)
    {
        // Bildschirmgrößen
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
        Vector2 maxPosition = screenSize - tooltipSize;

        // Wenn der Tooltip den rechten Bildschirmrand überschreitet, verschiebe nach links
        if (position.x + tooltipSize.x > screenSize.x)
        {
            position.x -= offsetX * 2;
        }
        // Wenn der Tooltip den unteren Bildschirmrand überschreitet, verschiebe nach oben
        if (position.y - tooltipSize.y < 0)
        {
            position.y += offsetY * 2;
        }

        // Überprüfe, ob die Position innerhalb der Bildschirmgrenzen liegt
        position.x = Mathf.Clamp(position.x, 0, maxPosition.x);
        position.y = Mathf.Clamp(position.y, tooltipSize.y, maxPosition.y);

        return position;
    }


    /// <summary>
    /// Destroys the object rather than hiding it. It also stops any pending UpdateLayoutDelayed so
    /// that a destroyed tooltip is never positioned.
    /// </summary>
    public void HideTooltip()
    {
        // Zerstört das Tooltip-GameObject
        if (toolTip != null)
        {
            Destroy(toolTip);
        }
        StopAllCoroutines();
    }

    public void ShowTooltip()
    {
        // The parent is raised above other UI first so the tooltip is not drawn underneath.
        toFront.BringToFrontFromObject(toolTip.transform.parent.gameObject);
        toolTip.SetActive(true);
    }
}
