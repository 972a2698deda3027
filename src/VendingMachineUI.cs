/*
 * Drives a vending machine panel with five views (empty, add item, listed, earnings, add stock),
 * each tied to one machine's world position. OpenPanel stores that position, shows a loading
 * message and sends a request. The server's reply comes in through OnDataReceived, which ignores
 * other positions and picks the view from the item ID, the owner flag and the locked proceeds. The
 * button handlers check the input, then send set-item, add-stock, buy or collect requests for the
 * stored position, and none of them switches views after sending. Item picking is split in two:
 * OnSelectItemBoxPressed raises the public isSelectingItem flag, and OnItemSelected, called from
 * outside, stores the choice and lowers the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Handles the Vending Machine UI panel.
/// Shows empty state (no item listed) or listed state (item, count, price).
/// Owner can set item/count/price when empty, and collect proceeds when listed.
/// </summary>
public class VendingMachineUI : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; later instances leave it unchanged.
    /// </summary>
    public static VendingMachineUI instance;

    [Header("Root")]
    public GameObject vendingPanel;

    [Header("Empty State")]
    public GameObject emptyView;
    public TextMeshProUGUI emptyText;
    public Button addItemButton;
    public Button emptyCancelButton;

    [Header("Add Item State")]
    public GameObject addItemView;
    public Button selectItemBoxButton;
    public Image selectItemBoxIcon;
    public TMP_InputField countInput;
    public TMP_InputField priceInput;
    public Button acceptButton;
    public Button addItemCancelButton;

    [Header("Listed State")]
    public GameObject listedView;
    public Image listedItemIcon;
    public TextMeshProUGUI listedItemNameText;
    public TextMeshProUGUI listedCountText;
    public TextMeshProUGUI listedPriceText;
    public TextMeshProUGUI listedProceedsText;
    public Button actionButton;      // "Take items" for owner, "Buy" for others
    public TextMeshProUGUI actionButtonText;
    public Button listedCancelButton;

    [Header("Earnings State")]
    public GameObject earningsView;
    public TextMeshProUGUI earningsText;
    public Button claimButton;
    public Button earningsCancelButton;

    [Header("Add Stock State")]
    public GameObject addStockView;
    public Image addStockItemIcon;
    public TextMeshProUGUI addStockItemNameText;
    public TMP_InputField addStockAmountInput;
    public Button addStockConfirmButton;
    public Button addStockCancelButton;
    public Button openAddStockButton;   // the "Add Stock" button on listed view

    // Cached state
    private Vector2 currentPosition;
    /// <summary>
    /// Copied from the last accepted reply; decides whether the shared action button collects or
    /// buys.
    /// </summary>
    private bool isOwnerView;
    /// <summary>
    /// -1 means no item chosen; OnAcceptPressed refuses to send while it is -1, and ClosePanel and
    /// OnAddItemPressed reset it.
    /// </summary>
    private int selectedItemID = -1;
    /// <summary>
    /// True from pressing the select-item box until OnItemSelected or ClosePanel clears it.
    /// </summary>
    public bool isSelectingItem = false;

    private void Awake()
    {
        if (instance == null)
            instance = this;
    }

    private void Start()
    {
        vendingPanel.SetActive(false);

        // Wire buttons
        addItemButton.onClick.AddListener(OnAddItemPressed);
        // Every view's cancel button closes the whole panel rather than stepping back to an
        // earlier view.
        emptyCancelButton.onClick.AddListener(ClosePanel);

        selectItemBoxButton.onClick.AddListener(OnSelectItemBoxPressed);
        acceptButton.onClick.AddListener(OnAcceptPressed);
        addItemCancelButton.onClick.AddListener(ClosePanel);

        actionButton.onClick.AddListener(OnActionButtonPressed);
        listedCancelButton.onClick.AddListener(ClosePanel);

        claimButton.onClick.AddListener(OnClaimPressed);
        earningsCancelButton.onClick.AddListener(ClosePanel);

        openAddStockButton.onClick.AddListener(OnOpenAddStockPressed);
        addStockConfirmButton.onClick.AddListener(OnAddStockConfirmPressed);
        addStockCancelButton.onClick.AddListener(ClosePanel);
    }

    /// <summary>
    /// Opens the panel and requests data from server.
    /// </summary>
    public void OpenPanel(Vector2 _position)
    {
        // Stored so stale replies can be filtered and every later request targets this machine.
        currentPosition = _position;
        vendingPanel.SetActive(true);

        // Show loading state
        emptyView.SetActive(true);
        // The empty view doubles as the loading screen; the add button is hidden so nothing can be
        // listed before the owner flag arrives.
        addItemView.SetActive(false);
        listedView.SetActive(false);
        earningsView.SetActive(false);
        addStockView.SetActive(false);
        emptyText.text = "Loading...";
        addItemButton.gameObject.SetActive(false);

        UIController.instance.SetActive(vendingPanel, true);
        ClientSend.VendingMachineRequest(_position);
    }

    public void ClosePanel()
    {
        vendingPanel.SetActive(false);
        // Closing clears the pending pick and chosen item, so reopening starts fresh.
        isSelectingItem = false;
        selectedItemID = -1;
        UIController.instance.SetActive(vendingPanel, false);
    }

    /// <summary>
    /// Called when the server sends vending machine data.
    /// </summary>
    public void OnDataReceived(Vector2 _position, string _ownerName, int _itemID, int _quantity, int _unitsPerPurchase, int _price, int _lockedProceeds, bool _isOwnerView)
    {
        // Drops replies for a machine other than the one now open; Unity's Vector2 equality
        // tolerates tiny float differences.
        if (_position != currentPosition)
            return;

        isOwnerView = _isOwnerView;

        // Item ID 0 means nothing is listed.
        if (_itemID == 0)
        {
            // Empty listing — has this owner already got locked items waiting to be claimed?
            bool hasPendingEarnings = _isOwnerView && _lockedProceeds > 0;
            if (hasPendingEarnings)
            {
                emptyView.SetActive(false);
                addItemView.SetActive(false);
                listedView.SetActive(false);
                addStockView.SetActive(false);
                earningsView.SetActive(true);

                earningsText.text = "World Lock Earnings: " + _lockedProceeds;
            }
            else
            {
                emptyView.SetActive(true);
                addItemView.SetActive(false);
                listedView.SetActive(false);
                earningsView.SetActive(false);
                addStockView.SetActive(false);
                emptyText.text = "No items for sale.";
                // Only the owner may start a listing.
                addItemButton.gameObject.SetActive(_isOwnerView);
            }
        }
        else
        {
            // Item is listed
            emptyView.SetActive(false);
            addItemView.SetActive(false);
            earningsView.SetActive(false);
            addStockView.SetActive(false);
            listedView.SetActive(true);

            // Icon and name come from GameManager's items table at index _itemID.
            listedItemIcon.sprite = GameManager.instance.items[_itemID].texture;
            listedItemNameText.text = GameManager.instance.items[_itemID].name;
            listedCountText.text = "Count: " + _quantity;
            // Example: units 1 and price 3 give "Price: 3 World Locks per 1 item"; units 5 and
            // price 1 give "Price: 1 World Lock per 5 items".
            string pricePer = _unitsPerPurchase.ToString() + " item" + (_unitsPerPurchase == 1 ? "" : "s");
            listedPriceText.text = "Price: " + _price + " World Lock" + (_price == 1 ? "" : "s") + " per " + pricePer;
            // One button serves both roles; OnActionButtonPressed reads isOwnerView to choose
            // collect or buy.
            actionButtonText.text = _isOwnerView ? "Take items" : "Buy";

            openAddStockButton.gameObject.SetActive(_isOwnerView);

            // World Lock earnings, owner only
            listedProceedsText.gameObject.SetActive(_isOwnerView);
            // Non-owners get the text hidden and not refreshed; an owner with 1 sees "Earnings: 1
            // World Lock".
            if (_isOwnerView)
                listedProceedsText.text = "Earnings: " + _lockedProceeds + " World Lock" + (_lockedProceeds == 1 ? "" : "s");
        }
    }

    // --- ADD ITEM FLOW ---

    private void OnAddItemPressed()
    {
        // Reached from the empty view's add button, which only owners see.
        emptyView.SetActive(false);
        addItemView.SetActive(true);
        listedView.SetActive(false);

        // Reset add item state
        selectedItemID = -1;
        // A null sprite plus zero alpha leaves the box blank until an item is picked.
        selectItemBoxIcon.sprite = null;
        selectItemBoxIcon.color = new Color(1, 1, 1, 0);
        countInput.text = "";
        priceInput.text = "";
    }

    private void OnSelectItemBoxPressed()
    {
        // Only raises the flag; the actual choice arrives later through OnItemSelected.
        isSelectingItem = true;
    }

    /// <summary>
    /// Called when the player selects an item while isSelectingItem is true.
    /// </summary>
    public void OnItemSelected(int _itemID)
    {
        // Does not check isSelectingItem itself; it stores whatever ID it is given and lowers the
        // flag.
        selectedItemID = _itemID;
        selectItemBoxIcon.sprite = GameManager.instance.items[_itemID].texture;
        selectItemBoxIcon.color = new Color(1, 1, 1, 1);
        isSelectingItem = false;
    }

    private void OnAcceptPressed()
    {
        // Checks run in order (item, count, price), and the first failure shows a two-second
        // notice and stops; for example, a count of "0" or "abc" gives "Enter a valid count!".
        if (selectedItemID == -1)
        {
            UIController.instance.CreateNotificationFunction("<color=red>Error", "Select an item first!", 2.0f);
            return;
        }

        if (!int.TryParse(countInput.text, out int count) || count <= 0)
        {
            UIController.instance.CreateNotificationFunction("<color=red>Error", "Enter a valid count!", 2.0f);
            return;
        }

        if (!int.TryParse(priceInput.text, out int price) || price <= 0)
        {
            UIController.instance.CreateNotificationFunction("<color=red>Error", "Enter a valid price!", 2.0f);
            return;
        }

        // The view stays as it is after sending.
        ClientSend.VendingMachineSetItem(currentPosition, selectedItemID, count, price);
    }

    // --- LISTED STATE ACTIONS ---

    private void OnClaimPressed()
    {
        // Claiming earnings sends the same collect request as the owner's "Take items" button.
        ClientSend.VendingMachineCollect(currentPosition);
    }

    private void OnActionButtonPressed()
    {
        if (isOwnerView)
        {
            ClientSend.VendingMachineCollect(currentPosition);
        }
        else
        {
            ClientSend.VendingMachineBuy(currentPosition);
        }
    }

    // --- ADD STOCK FLOW ---

    private void OnOpenAddStockPressed()
    {
        // Reached from the listed view's add stock button, which is shown only to owners.
        listedView.SetActive(false);
        addStockView.SetActive(true);
        addStockAmountInput.text = "";

        // Show the listed item in the add stock panel too
        addStockItemIcon.sprite = listedItemIcon.sprite;
        // Icon and name are copied from the listed view, so they show whatever OnDataReceived last
        // displayed.
        addStockItemNameText.text = "Add more " + listedItemNameText.text.Replace("Item: ", "");
    }

    private void OnAddStockConfirmPressed()
    {
        // The amount must parse as a positive int; "-2" or an empty field is rejected.
        if (!int.TryParse(addStockAmountInput.text, out int amount) || amount <= 0)
        {
            UIController.instance.CreateNotificationFunction("<color=red>Error", "Enter a valid amount!", 2.0f);
            return;
        }

        // Only the position and amount are sent; no item ID is included.
        ClientSend.VendingMachineAddStock(currentPosition, amount);
    }
}
