/*
 * Drives a two-view panel for the smokehouse at one world position: an add-fish form and a cooking
 * countdown. OpenPanel resets the form, shows the panel and asks the server for that smokehouse's
 * state. OnDataReceived then picks the view from the reply. The select button sets the public
 * isSelectingFish flag, OnFishSelected records the chosen item and clears it, and OnAddItemPressed
 * sends the fish and quantity.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SmokehouseUI : MonoBehaviour
{
    public static SmokehouseUI instance;

    [Header("Root")]
    public GameObject smokehousePanel;

    [Header("Empty / Add Fish State")]
    public GameObject addFishView;
    public Button selectFishBoxButton;
    public Image selectFishBoxIcon;
    public TMP_InputField quantityInput;
    public Button addItemButton;
    public Button addFishCancelButton;

    [Header("Cooking State")]
    public GameObject cookingView;
    public TextMeshProUGUI cookingText;
    public Button cookingOkayButton;

    /// <summary>
    /// Identifies which smokehouse the panel is showing; replies for any other position are
    /// ignored.
    /// </summary>
    private Vector2 currentPosition;
    public bool isSelectingFish = false;
    /// <summary>
    /// A value of -1 means no fish is chosen, and OnAddItemPressed does nothing until one is.
    /// </summary>
    private int selectedFishID = -1;

    void Awake() { if (instance == null) instance = this; }

    void Start()
    {
        smokehousePanel.SetActive(false);

        selectFishBoxButton.onClick.AddListener(OnSelectFishBoxPressed);
        addItemButton.onClick.AddListener(OnAddItemPressed);
        addFishCancelButton.onClick.AddListener(ClosePanel);
        cookingOkayButton.onClick.AddListener(ClosePanel);
    }

    public void OpenPanel(Vector2 _position)
    {
        currentPosition = _position;
        addFishView.SetActive(true);
        cookingView.SetActive(false);
        selectedFishID = -1;
        selectFishBoxIcon.sprite = null;
        // Alpha 0 hides the empty icon instead of drawing a blank white box.
        selectFishBoxIcon.color = new Color(1, 1, 1, 0);
        quantityInput.text = "";

        UIController.instance.SetActive(smokehousePanel, true);
        // The request goes out after the panel is shown, so the add-fish view stays visible until
        // the reply arrives.
        ClientSend.SmokehouseRequest(_position);
    }

    public void ClosePanel()
    {
        UIController.instance.SetActive(smokehousePanel, false);
        isSelectingFish = false;
        selectedFishID = -1;
    }

    public void OnDataReceived(Vector2 _position, int _itemID, int _quantity, long _remainingSeconds)
    {
        // Drops replies for a different smokehouse, for example one whose panel was opened before
        // this one.
        if (_position != currentPosition) return;

        // Item ID 0 means the smokehouse is empty.
        if (_itemID == 0)
        {
            // Empty - show add fish view
            addFishView.SetActive(true);
            cookingView.SetActive(false);
        }
        else
        {
            // In processing - show cooking view with countdown
            addFishView.SetActive(false);
            cookingView.SetActive(true);

            // Splits the seconds into whole hours, minutes and seconds; for example, 3725 seconds
            // becomes 1h 2m 5s.
            long hours = _remainingSeconds / 3600;
            long minutes = (_remainingSeconds % 3600) / 60;
            long seconds = _remainingSeconds % 60;
            cookingText.text = $"Your fish preparation is still in progress,\nplease come back in {hours}h {minutes}m {seconds}s.";
        }
    }

    void OnSelectFishBoxPressed()
    {
        isSelectingFish = true;
    }

    public void OnFishSelected(int _itemID)
    {
        selectedFishID = _itemID;
        selectFishBoxIcon.sprite = GameManager.instance.items[_itemID].texture;
        selectFishBoxIcon.color = new Color(1, 1, 1, 1);
        isSelectingFish = false;
    }

    void OnAddItemPressed()
    {
        if (selectedFishID == -1) return;

        int quantity;
        // Rejects text that isn't a number, overflows int, or is zero or negative. For example,
        // "0" and "abc" both show the error notification.
        if (!int.TryParse(quantityInput.text, out quantity) || quantity <= 0)
        {
            UIController.instance.CreateNotificationFunction("<color=red>Error", "Enter a valid quantity!", 2.0f);
            return;
        }

        // Nothing is changed locally here; the panel switches views only when OnDataReceived runs
        // again.
        ClientSend.SmokehouseAddItem(currentPosition, selectedFishID, quantity);
    }
}
