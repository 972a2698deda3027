/*
 * Runs the local player's fishing loop. Update tracks which lure is selected, and a left click on
 * a block with id 23, while a listed rod is among the clothes, calls TryStartFishing. That method
 * starts the line locally and sends the start and fishing request to the server. isFishing and
 * fishingTimeout are the shared state: they block new casts and are cleared by the server result,
 * by moving more than 0.5 units, by the 10-second timeout, or by closing the panel. A caught item
 * is stacked or placed into the inventory array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class FishingManager : MonoBehaviour
{
    public static FishingManager instance;

    public GameObject fishingPanel;
    public TMP_Text statusText;
    public Image resultItemIcon;
    public Button closeButton;

    private int selectedLureID = -1;
    private int lastSelectedItemID = -1;
    private bool isFishing = false;
    private Vector2 fishingStartPosition;
    private float fishingTimeout = -1f;

    // Lure item IDs
    private static readonly HashSet<int> lureIDs = new HashSet<int> { 211, 684, 685, 686 };

    private void Awake()
    {
        if (instance == null) instance = this;
        if (closeButton != null) closeButton.onClick.AddListener(CloseFishingPanel);
        // The panel starts hidden whatever its scene state.
        fishingPanel.SetActive(false);
    }

    private void Update()
    {
        // While a cast is live and its timeout has not passed, only the movement check runs. The
        // early return skips lure polling and clicks until the cast ends or the deadline passes
        // and execution falls through to the reset below.
        if (isFishing && (fishingTimeout <= 0 || Time.time <= fishingTimeout))
        {
            float distanceMoved = Vector2.Distance(GameManager.players[Client.instance.myId].transform.position, fishingStartPosition);
            if (distanceMoved > 0.5f)
            {
                FishingLineRenderer.instance.StopFishing();
                ClientSend.FishingLineStop();
                isFishing = false;
                fishingTimeout = -1f;
            }
            return;
        }

        // Poll for lure changes
        int curItem = WorldManager.instance.currentBlockToPlaceID;
        // Work is done only when the selected item changes. Selecting anything that is not a lure
        // clears selectedLureID, which blocks casting.
        if (curItem != lastSelectedItemID)
        {
            lastSelectedItemID = curItem;
            if (lureIDs.Contains(curItem))
            {
                selectedLureID = curItem;
                Debug.Log($"[Fishing] Lure selected: {curItem}");
            }
            else
            {
                selectedLureID = -1;
            }
        }

        // Safety timeout: prevent permanently stuck isFishing
        if (fishingTimeout > 0 && Time.time > fishingTimeout)
        {
            Debug.LogWarning("[Fishing] Fishing timed out. Resetting.");
            FishingLineRenderer.instance.StopFishing();
            isFishing = false;
            fishingTimeout = -1f;
        }

        // Detect left-click on water with fishing rod equipped
        if (!Input.GetMouseButtonDown(0)) return;
        // Clicks on UI elements are ignored.
        if (EventSystem.current.IsPointerOverGameObject()) return;

        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Flooring maps a world point to the tile containing it; a click at (12.7, 3.2) selects
        // tile (12,3).
        Vector2Int tilePosition = new Vector2Int(Mathf.FloorToInt(mousePosition.x), Mathf.FloorToInt(mousePosition.y));

        // Bounds check
        if (tilePosition.x < 0 || tilePosition.x >= WorldManager.instance.worldWidth
            || tilePosition.y < 0 || tilePosition.y >= WorldManager.instance.worldHeight)
            return;

        WorldManager.Block clickedBlock = WorldManager.instance.worldLayers[0]
            [tilePosition.x, tilePosition.y];

        // Only a block whose id is 23 can start a cast.
        if (clickedBlock.id != 23) return;

        // Check fishing rod equipped
        PlayerManager localPlayer = GameManager.players[Client.instance.myId];
        bool hasFishingRod = false;
        foreach (int id in localPlayer.clothes)
        {
            if (id == 210 || id == 212 || id == 213 || id == 365) { hasFishingRod = true; break; }
        }
        if (!hasFishingRod) return;

        TryStartFishing(clickedBlock.id, tilePosition.x, tilePosition.y);
    }

    public void TryStartFishing(int clickedBlockID, int tileX, int tileY)
    {
        // Already fishing — ignore duplicate calls from spam clicking
        if (isFishing)
        {
            return;
        }

        // A cast needs both a selected lure and at least one of that lure in the inventory; this
        // method does not remove the lure.
        if (selectedLureID == -1)
        {
            return;
        }

        if (!InventoryManager.instance.HasItem(selectedLureID))
        {
            return;
        }

        // A stop still pending from the last result would take down this new line.
        CancelInvoke(nameof(StopFishingVisual));
        isFishing = true;
        fishingTimeout = Time.time + 10f;
        // Recorded so Update can end the cast once the player moves more than 0.5 units away.
        fishingStartPosition = GameManager.players[Client.instance.myId].transform.position;

        // The line targets the tile centre: tile (12,3) becomes (12.5, 3.5).
        Vector2 waterImpactPos = new Vector2(tileX + 0.5f, tileY + 0.5f);
        Transform playerTransform = GameManager.players[Client.instance.myId].transform;

        // Start visual (local) and send to server
        FishingLineRenderer.instance.StartFishing(waterImpactPos, playerTransform);
        ClientSend.FishingLineStart(waterImpactPos);
        ClientSend.SendFishingRequest(clickedBlockID, tileX, tileY, selectedLureID);
    }

    /// <summary>
    /// Called when the server sends a fishing result.
    /// </summary>
    public void ReceiveFishingResult(int itemID, int amount = 1)
    {
        // The state is cleared immediately so a new cast is possible even while the bite animation
        // plays; such a cast cancels the stop invoked below.
        isFishing = false;
        fishingTimeout = -1f;

        // Trigger bite animation first
        FishingLineRenderer.instance.TriggerBite();

        // Delay stopping the visual to let the client see the bite
        Invoke(nameof(StopFishingVisual), 0.5f);

        // No fish caught
        if (itemID == -1 || amount <= 0)
        {
            return;
        }

        // Add to inventory
        AddItemToInventory(itemID, amount);
    }

    private void StopFishingVisual()
    {
        FishingLineRenderer.instance.StopFishing();
        ClientSend.FishingLineStop();
    }

    private void AddItemToInventory(int itemID, int amount)
    {
        GameItem[] inv = InventoryManager.instance.uiInventory.items;

        // Try to stack with existing item
        for (int i = 0; i < inv.Length; i++)
        {
            if (inv[i] != null && inv[i].id == itemID)
            {
                inv[i].quantity += amount;
                InventoryManager.instance.UpdateInventorySlot(i);
                return;
            }
        }

        // Find empty slot
        for (int i = 0; i < inv.Length; i++)
        {
            // A slot counts as empty if it is null, has id 0 or has quantity 0; it is overwritten
            // in place, and the UI slot is refreshed.
            if (inv[i] == null || inv[i].id == 0 || inv[i].quantity == 0)
            {
                inv[i] = new GameItem { id = itemID, quantity = amount };
                InventoryManager.instance.UpdateInventorySlot(i);
                return;
            }
        }

        // If no slot matches or is empty, the catch is dropped after this warning.
        Debug.LogWarning("[FishingManager] Inventory full. Could not add caught fish.");
    }

    private void ShowFishingPanel(string message)
    {
        fishingPanel.SetActive(true);
        statusText.text = message;
        resultItemIcon.enabled = false;
    }

    /// <summary>
    /// Unlike the other two display helpers, this does not activate the panel.
    /// </summary>
    private void ShowResult(Sprite itemSprite, string status)
    {
        statusText.text = status;
        resultItemIcon.sprite = itemSprite;
        resultItemIcon.enabled = true;
    }

    private void ShowStatus(string message)
    {
        fishingPanel.SetActive(true);
        statusText.text = message;
        resultItemIcon.enabled = false;
    }

    /// <summary>
    /// Wired to the close button in Awake. It also ends any live cast, and
    /// FishingLineRenderer.StopFishing notifies the server.
    /// </summary>
    public void CloseFishingPanel()
    {
        fishingPanel.SetActive(false);
        isFishing = false;
        fishingTimeout = -1f;
        FishingLineRenderer.instance.StopFishing();
    }
}
