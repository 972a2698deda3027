/*
 * Builds the seed station trade list at runtime, one row per entry in SeedStationData, and sends a
 * chosen trade's index to the server. Each open rebuilds the rows and checks the local inventory
 * to decide whether a row's inputs are covered, which dims its input icons and disables its
 * button. Server replies come in through OnTradeSuccess and OnTradeFailed, which update the status
 * line; success also rebuilds the rows half a second later so each row's state is recomputed from
 * the inventory.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SeedStationUI : MonoBehaviour
{
    public static SeedStationUI instance;

    public GameObject panel;
    public Transform content;
    public Button closeButton;
    public TextMeshProUGUI statusText;
    public Sprite defaultItemSprite;

    /// <summary>
    /// Tracks each row root so the next BuildRows can destroy them; destroying a root also removes
    /// its children.
    /// </summary>
    private List<GameObject> rows = new List<GameObject>();

    void Awake()
    {
        if (instance == null) instance = this;
    }

    void Start()
    {
        panel.SetActive(false);
        closeButton.onClick.AddListener(ClosePanel);
    }

    public void OpenPanel()
    {
        UIController.instance.SetActive(panel, true);
        // Clears any message left over from the previous time the panel was open.
        if (statusText != null) statusText.text = "";
        BuildRows();
    }

    public void ClosePanel()
    {
        UIController.instance.SetActive(panel, false);
    }

    void BuildRows()
    {
        // Destroy takes effect at the end of the frame, so old rows still sit under content
        // alongside the new ones for that one frame.
        foreach (GameObject row in rows)
            if (row != null) Destroy(row);
        rows.Clear();

        for (int i = 0; i < SeedStationData.trades.Count; i++)
        {
            SeedStationTrade trade = SeedStationData.trades[i];
            // Computed once per build, so a row keeps its Trade or Not Enough state until the next
            // rebuild even if the inventory changes meanwhile.
            bool canTrade = CanTrade(trade);
            // The lambda at the button listener captures this per-iteration copy; capturing i
            // directly would share one variable, and every button would send trades.Count.
            int index = i;

            GameObject row = new GameObject("Row_" + i);
            // Passing false keeps the new object's local values instead of converting them to keep
            // its world position.
            row.transform.SetParent(content, false);

            Image bg = row.AddComponent<Image>();
            // Rows alternate shading: even rows get alpha 0.18, odd rows 0.32.
            bg.color = i % 2 == 0 ? RowColorEven : RowColorOdd;

            // Adding the Image also added a RectTransform, so this lookup finds one; the 0 width
            // leaves the row's width to the parent layout and the flexible width set below.
            row.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 110);

            HorizontalLayoutGroup rowLayout = row.AddComponent<HorizontalLayoutGroup>();
            rowLayout.childAlignment = TextAnchor.MiddleLeft;
            rowLayout.spacing = 8f;
            rowLayout.padding = new RectOffset(10, 10, 5, 5);
            rowLayout.childForceExpandWidth = false;
            rowLayout.childForceExpandHeight = true;
            rowLayout.childControlWidth = false;
            rowLayout.childControlHeight = true;

            // Force the row itself to take full width and correct height
            LayoutElement rowLayoutElement = row.AddComponent<LayoutElement>();
            rowLayoutElement.preferredHeight = 110;
            rowLayoutElement.flexibleWidth = 1f;

            // Name
            CreateText(row, trade.name, 22, Color.white, 160, TextAlignmentOptions.MidlineLeft);

            // Input 1
            CreateItemSlot(row, trade.input1ID, trade.input1Amount, canTrade);

            // Plus
            CreateText(row, "+", 40, Color.white, 40, TextAlignmentOptions.Center);

            // Input 2
            CreateItemSlot(row, trade.input2ID, trade.input2Amount, canTrade);

            // Arrow
            CreateText(row, "→", 28, Color.yellow, 30, TextAlignmentOptions.Center);

            // Output
            CreateItemSlot(row, trade.outputID, trade.outputAmount, true);

            // Flexible spacer - pushes button to far right
            GameObject spacer = new GameObject("Spacer");
            spacer.AddComponent<RectTransform>();
            spacer.transform.SetParent(row.transform, false);
            LayoutElement spacerLayout = spacer.AddComponent<LayoutElement>();
            spacerLayout.flexibleWidth = 1f;
            // Zero minimum and preferred widths mean the spacer takes only leftover space and
            // shrinks to nothing when the row is full.
            spacerLayout.minWidth = 0f;
            spacerLayout.preferredWidth = 0f;

            // Trade button
            GameObject btnObj = new GameObject("TradeBtn");
            btnObj.transform.SetParent(row.transform, false);

            Image btnBg = btnObj.AddComponent<Image>();
            // Green marks a trade the inventory covers, grey one it does not.
            btnBg.color = canTrade ? new Color(0.1f, 0.6f, 0.1f) : new Color(0.3f, 0.3f, 0.3f);

            Button actualButton = btnObj.AddComponent<Button>();
            // The listener below is still attached, but a non-interactable button never fires it.
            actualButton.interactable = canTrade;

            LayoutElement btnLayout = btnObj.AddComponent<LayoutElement>();
            btnLayout.preferredWidth = 80;

            GameObject btnTextObj = new GameObject("Text");
            btnTextObj.transform.SetParent(btnObj.transform, false);
            TextMeshProUGUI btnText = btnTextObj.AddComponent<TextMeshProUGUI>();
            btnText.text = canTrade ? "Trade" : "Not Enough";
            btnText.fontSize = 20;
            btnText.color = Color.white;
            btnText.alignment = TextAlignmentOptions.Center;

            // Anchors 0 to 1 with zero offsets stretch the label over the whole button.
            RectTransform btnTextRect = btnTextObj.GetComponent<RectTransform>();
            btnTextRect.anchorMin = Vector2.zero;
            btnTextRect.anchorMax = Vector2.one;
            btnTextRect.offsetMin = Vector2.zero;
            btnTextRect.offsetMax = Vector2.zero;

            actualButton.onClick.AddListener(() => OnTradePressed(index));

            rows.Add(row);
        }
    }

    /// <summary>
    /// Builds one vertical stack of an icon over an "xN" amount, for example "x25" for an amount of
    /// 25.
    /// </summary>
    void CreateItemSlot(GameObject parent, int itemID, int amount, bool canTrade)
    {
        GameObject slot = new GameObject("Slot_" + itemID);
        slot.transform.SetParent(parent.transform, false);

        VerticalLayoutGroup slotLayout = slot.AddComponent<VerticalLayoutGroup>();
        slotLayout.childAlignment = TextAnchor.MiddleCenter;
        slotLayout.childForceExpandWidth = false;
        slotLayout.childForceExpandHeight = false;
        // The group sizes the icon and the amount label from their LayoutElement values: 50 by 50
        // for the icon, height 20 for the text.
        slotLayout.childControlWidth = true;
        slotLayout.childControlHeight = true;
        slotLayout.spacing = 2f;

        LayoutElement slotLayoutElement = slot.AddComponent<LayoutElement>();
        slotLayoutElement.preferredWidth = 65;

        // Icon container with fixed size
        GameObject iconContainer = new GameObject("Icon");
        iconContainer.transform.SetParent(slot.transform, false);

        Image icon = iconContainer.AddComponent<Image>();
        icon.preserveAspect = true;

        // The sprite is set only for IDs from 1 up to items.Count minus 1; any other ID leaves the
        // Image without a sprite, so it draws as a plain tinted rectangle.
        if (itemID > 0 && itemID < GameManager.instance.items.Count)
            icon.sprite = GameManager.instance.items[itemID].texture;

        // The tint multiplies the sprite's colors, dimming inputs the player cannot cover;
        // BuildRows always passes true for the output slot.
        icon.color = canTrade ? Color.white : new Color(0.5f, 0.5f, 0.5f);

        // Set fixed size on the RectTransform AND add a LayoutElement to enforce it
        RectTransform iconRect = iconContainer.GetComponent<RectTransform>();
        iconRect.sizeDelta = new Vector2(50, 50);

        LayoutElement iconLayout = iconContainer.AddComponent<LayoutElement>();
        iconLayout.preferredWidth = 50;
        iconLayout.preferredHeight = 50;
        iconLayout.flexibleHeight = 0;  // ← this prevents it from stretching

        // Amount text
        GameObject amountObj = new GameObject("Amount");
        amountObj.transform.SetParent(slot.transform, false);
        TextMeshProUGUI amountText = amountObj.AddComponent<TextMeshProUGUI>();
        amountText.text = "x" + amount;
        amountText.fontSize = 18;
        amountText.color = Color.white;
        amountText.alignment = TextAlignmentOptions.Center;

        LayoutElement amountLayout = amountObj.AddComponent<LayoutElement>();
        amountLayout.preferredHeight = 20;
        amountLayout.flexibleHeight = 0; // ← also prevent stretching
    }

    void CreateText(GameObject parent, string text, int fontSize, Color color, float width, TextAlignmentOptions alignment)
    {
        // The text is part of the object name, for example "Text_+".
        GameObject obj = new GameObject("Text_" + text);
        obj.transform.SetParent(parent.transform, false);
        TextMeshProUGUI tmp = obj.AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        tmp.fontSize = fontSize;
        tmp.color = color;
        tmp.alignment = alignment;

        LayoutElement layout = obj.AddComponent<LayoutElement>();
        layout.preferredWidth = width;
    }

    void OnTradePressed(int index)
    {
        if (statusText != null)
            statusText.text = "<color=yellow>Trading...</color>";
        // The status stays "Trading..." until OnTradeSuccess or OnTradeFailed replaces it.
        ClientSend.SeedStationTrade(index);
    }

    public void OnTradeSuccess()
    {
        if (statusText != null)
            statusText.text = "<color=green>Trade successful!</color>";
        // The delayed rebuild recomputes every row from the inventory as it stands half a second
        // after success.
        Invoke(nameof(BuildRows), 0.5f);
    }

    public void OnTradeFailed()
    {
        if (statusText != null)
            statusText.text = "<color=red>Not enough items!</color>";
    }

    /// <summary>
    /// Both inputs must be met: with 12 of item 560 and none of item 167, Frog Hood gives 12 &gt;=
    /// 10 true and 0 &gt;= 1 false, so the result is false.
    /// </summary>
    private bool CanTrade(SeedStationTrade trade)
    {
        int seeds = GetQuantity(trade.input1ID);
        int exchange = GetQuantity(trade.input2ID);
        return seeds >= trade.input1Amount && exchange >= trade.input2Amount;
    }

    private int GetQuantity(int itemID)
    {
        // A missing manager, UI inventory or item list counts as zero of everything, so every row
        // shows Not Enough.
        if (InventoryManager.instance?.uiInventory?.items == null) return 0;
        foreach (GameItem item in InventoryManager.instance.uiInventory.items)
            if (item != null && item.id == itemID) return item.quantity;
        return 0;
    }

    /// <summary>
    /// Black at low alpha, so the background shows through the alternating rows.
    /// </summary>
    private static readonly Color RowColorEven = new Color(0f, 0f, 0f, 0.18f);
    private static readonly Color RowColorOdd = new Color(0f, 0f, 0f, 0.32f);
}
