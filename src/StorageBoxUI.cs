/*
 * Shows the five slots of the storage box at one world position and sends add or retrieve requests
 * for that box. OpenPanel records the position, clears both modes and requests the contents.
 * OnDataReceived fills the slot icons, the quantities and the filled count. Two mode flags gate
 * the actions: add mode leads to OnItemSelectedFromInventory, and retrieve mode leads to a slot
 * click. Each handler clears its flag when it sends the request.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StorageBoxUI : MonoBehaviour
{
    public static StorageBoxUI instance;

    [Header("Root")]
    public GameObject storagePanel;
    public TextMeshProUGUI countText;    // "Items in the storage box (x/5)"

    [Header("Slots")]
    public Button[] slotButtons = new Button[5];   // 5 1:1 slot buttons
    public Image[] slotIcons = new Image[5];        // item icons per slot
    public TextMeshProUGUI[] slotQuantities = new TextMeshProUGUI[5]; // quantity per slot

    [Header("Controls")]
    public Button addItemButton;
    public Button retrieveButton;
    public Button closeButton;

    private Vector2 currentPosition;
    /// <summary>
    /// Replaced by the arrays from each reply; OnSlotClicked reads them to ignore empty slots.
    /// </summary>
    private int[] currentItemIDs = new int[5];
    private int[] currentQuantities = new int[5];

    // Whether player is in add mode (waiting to drag an item in)
    public bool isAddingItem = false;
    /// <summary>
    /// The two button handlers keep this flag and isAddingItem from both being true.
    /// </summary>
    public bool isRetrieving = false;

    void Awake()
    {
        if (instance == null) instance = this;
    }

    void Start()
    {
        storagePanel.SetActive(false);

        addItemButton.onClick.AddListener(OnAddItemPressed);
        retrieveButton.onClick.AddListener(OnRetrievePressed);
        closeButton.onClick.AddListener(ClosePanel);

        for (int i = 0; i < 5; i++)
        {
            // A fresh copy on each pass gives every lambda its own index. Capturing i directly
            // would share one variable that ends at 5.
            int capturedIndex = i;
            slotButtons[i].onClick.AddListener(() => OnSlotClicked(capturedIndex));
        }
    }

    public void OpenPanel(Vector2 _position)
    {
        currentPosition = _position;
        isAddingItem = false;
        isRetrieving = false;
        UIController.instance.SetActive(storagePanel, true);
        ClientSend.StorageBoxRequest(_position);
    }

    public void ClosePanel()
    {
        UIController.instance.SetActive(storagePanel, false);
        isAddingItem = false;
        isRetrieving = false;
    }

    public void OnDataReceived(Vector2 _position, string _ownerName, int[] _itemIDs, int[] _quantities)
    {
        // Replies for a different box are ignored.
        if (_position != currentPosition) return;

        currentItemIDs = _itemIDs;
        currentQuantities = _quantities;

        int filled = 0;
        // Reads indexes 0–4, so each incoming array needs at least five entries.
        for (int i = 0; i < 5; i++)
        {
            // ID 0 marks an empty slot, and filled counts the others. For example, IDs {3,0,7,0,0}
            // give "(2/5)".
            if (_itemIDs[i] != 0)
            {
                filled++;
                slotIcons[i].sprite = GameManager.instance.items[_itemIDs[i]].texture;
                slotIcons[i].color = new Color(1, 1, 1, 1);
                slotQuantities[i].text = _quantities[i].ToString();
            }
            else
            {
                slotIcons[i].sprite = null;
                // A transparent icon and empty text leave the slot blank.
                slotIcons[i].color = new Color(1, 1, 1, 0);
                slotQuantities[i].text = "";
            }
        }

        countText.text = $"Items in the storage box ({filled}/5)";
    }

    void OnAddItemPressed()
    {
        // Enter add mode — player must then drag an item in from their inventory
        isAddingItem = true;
        isRetrieving = false;
    }

    void OnRetrievePressed()
    {
        // Enter retrieve mode — player must then tap a slot to retrieve
        isRetrieving = true;
        isAddingItem = false;
    }

    // Called by InventoryUIItem / InventoryUI drop logic when in isAddingItem mode
    public void OnItemSelectedFromInventory(int _itemID)
    {
        // Clears add mode and sends the item; this method does not check isAddingItem itself.
        isAddingItem = false;
        ClientSend.StorageBoxAddItem(currentPosition, _itemID);
    }

    void OnSlotClicked(int _slotIndex)
    {
        // Both checks run before the flag is cleared, so tapping an empty slot keeps retrieve mode
        // on for another pick.
        if (!isRetrieving) return;
        if (currentItemIDs[_slotIndex] == 0) return;
        isRetrieving = false;
        ClientSend.StorageBoxRetrieveItem(currentPosition, _slotIndex);
    }
}
