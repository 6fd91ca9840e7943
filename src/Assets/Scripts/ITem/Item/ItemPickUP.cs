/*
 * World pick-up that, on Awake, builds an Item from its inspector data, level and count, sizes its
 * sphere trigger to the pick-up radius and shows the item's icon on a child sprite.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class ItemPickUP : MonoBehaviour
{
    public float PickUpRadius = 1f;
    public Item item;
    public InventoryItemData inventoryItemData;
    public int itemLevel;
    public int itemCount;

    private SpriteRenderer itemIcon;

    private SphereCollider myCollider;

    private void Awake()
    {
        // Built before the icon is set, because the sprite comes from the new item's data.
        item = ConvertPickUpIntoItem(inventoryItemData, itemLevel, itemCount);
        myCollider = GetComponent<SphereCollider>();
        itemIcon = GetComponentInChildren<SpriteRenderer>();

        myCollider.isTrigger = true;
        myCollider.radius = PickUpRadius;
        itemIcon.sprite = item.itemData.Icon;

    }

    private void OnTriggerEnter(Collider other)
    {
    }

    public Item ConvertPickUpIntoItem(InventoryItemData inventoryItemData, int itemLevel, int itemCount)
    {
        return new Item(inventoryItemData, itemLevel, itemCount);
    }
}
