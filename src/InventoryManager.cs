using UnityEngine;

/// <summary>
/// The local player's inventory, shown in its InventoryUI panel.
/// </summary>
public class InventoryManager : MonoBehaviour
{
    public static InventoryManager instance;

    public InventoryUI uiInventory;

    void Awake()
    {
        if (instance == null) instance = this;
    }

    public bool HasItem(int _itemID)
    {
        foreach (GameItem item in uiInventory.items)
            if (item != null && item.id == _itemID && item.quantity > 0) return true;
        return false;
    }

    /// <summary>
    /// Shows slot i's item icon and quantity in its slot view, as StorageBoxUI shows its slots.
    /// </summary>
    public void UpdateInventorySlot(int _slot)
    {
        GameItem item = uiInventory.items[_slot];
        if (!InventoryUI.IsEmpty(item))
        {
            uiInventory.slotIcons[_slot].sprite = GameManager.instance.items[item.id].texture;
            uiInventory.slotIcons[_slot].color = new Color(1, 1, 1, 1);
            uiInventory.slotQuantities[_slot].text = item.quantity.ToString();
        }
        else
        {
            uiInventory.slotIcons[_slot].sprite = null;
            uiInventory.slotIcons[_slot].color = new Color(1, 1, 1, 0);
            uiInventory.slotQuantities[_slot].text = "";
        }
    }
}
