using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The inventory panel: the player's items, a slot each, and their slot views. A click on a filled
/// slot hands its item to the panel that is waiting for one, or else selects it.
/// </summary>
public class InventoryUI : MonoBehaviour
{
    public GameItem[] items = new GameItem[16];

    [Header("Slots")]
    public Button[] slotButtons = new Button[16];
    public Image[] slotIcons = new Image[16];
    public TextMeshProUGUI[] slotQuantities = new TextMeshProUGUI[16];

    void Start()
    {
        for (int i = 0; i < slotButtons.Length; i++)
        {
            // Copy the index so each listener keeps its own slot number.
            int capturedIndex = i;
            slotButtons[i].onClick.AddListener(() => OnSlotClicked(capturedIndex));
        }
    }

    /// <summary>
    /// A slot is empty when it is null or has id 0 or quantity 0.
    /// </summary>
    public static bool IsEmpty(GameItem _item)
    {
        return _item == null || _item.id == 0 || _item.quantity == 0;
    }

    void OnSlotClicked(int _slot)
    {
        if (IsEmpty(items[_slot])) return;
        int itemID = items[_slot].id;

        if (StorageBoxUI.instance != null && StorageBoxUI.instance.isAddingItem)
            StorageBoxUI.instance.OnItemSelectedFromInventory(itemID);
        else if (VendingMachineUI.instance != null && VendingMachineUI.instance.isSelectingItem)
            VendingMachineUI.instance.OnItemSelected(itemID);
        else if (SmokehouseUI.instance != null && SmokehouseUI.instance.isSelectingFish)
            SmokehouseUI.instance.OnFishSelected(itemID);
        else
            WorldManager.instance.currentBlockToPlaceID = itemID;
    }
}
