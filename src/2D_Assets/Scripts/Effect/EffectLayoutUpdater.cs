/*
 * Watches its own child count each frame and, only when the count changes, forces an immediate
 * layout rebuild of its own RectTransform and then of parentTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectLayoutUpdater : MonoBehaviour
{
    private int childcount = 0;
    public RectTransform parentTransform;
    void Update()
    {
        int currentChildCount = transform.childCount;
        if (currentChildCount != childcount)
        {
            childcount = currentChildCount;
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
            // Rebuilt after the child so the parent's layout uses the child's updated size.
            LayoutRebuilder.ForceRebuildLayoutImmediate(parentTransform);
        }
    }
}
