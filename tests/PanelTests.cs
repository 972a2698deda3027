/*
 * Opens each world panel of the example scene and feeds it the server's replies by calling its
 * OnDataReceived and result handlers directly. It presses buttons through onClick and checks both
 * the views that show and the packets in Sent(). Panels tied to a block open at the shared
 * position (11, 3), which packets print as (11.00, 3.00), and opening a panel first sends its
 * request packet. Inputs are checked before anything is sent, so a refused entry shows the red
 * error notification and leaves Sent() unchanged. Inventory slots 0, 1 and 2 hold items 211, 560
 * and 167 in this scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests : SceneTest
{
    /// <summary>
    /// Every panel test opens at this block, and replies for any other position are ignored.
    /// </summary>
    private static readonly Vector2 position = new Vector2(11, 3);

    [Fact]
    public void QuestPanelShowsTheQuestAndSendsEachButton()
    {
        Frame();
        QuestUI quest = QuestUI.instance;
        quest.OpenPanel();
        Assert.True(quest.questPanel.activeSelf);

        // A quest id of -1 shows the empty view, and its start button sends questStart.
        quest.OnDataReceived(-1, "", 0, 0, false);
        Assert.True(quest.noQuestView.activeSelf);
        Assert.False(quest.activeQuestView.activeSelf);
        Click(quest.startQuestButton);

        // The last argument decides whether the submit button shows: true here, false for quest 8
        // below.
        quest.OnDataReceived(7, "Deliver 3 fish", 0, 3, true);
        Assert.False(quest.noQuestView.activeSelf);
        Assert.True(quest.activeQuestView.activeSelf);
        Assert.Equal("Deliver 3 fish", quest.questDescriptionText.text);
        Assert.True(quest.submitButton.gameObject.activeSelf);
        Click(quest.submitButton);
        Click(quest.skipButton);

        quest.OnDataReceived(8, "Kill 5 slimes", 0, 5, false);
        Assert.False(quest.submitButton.gameObject.activeSelf);
        // Closing hides the panel and, as the final list shows, sends nothing.
        Click(quest.closeButton);
        Assert.False(quest.questPanel.activeSelf);
        // OpenPanel sent the request first, and each button then added one packet in click order.
        Assert.Equal(new[] { "questRequest()", "questStart()", "questSubmit()", "questSkip()" }, Sent());
    }

    /// <summary>
    /// Each trade row is a child of content whose eighth child, index 7, is its button; the
    /// button's first child holds its label.
    /// </summary>
    private static Button TradeButton(int row) => SeedStationUI.instance.content.GetChild(row).GetChild(7).GetComponent<Button>();

    [Fact]
    public void SeedStationEnablesOnlyTradesThatTheInventoryCovers()
    {
        Frame();
        SeedStationUI station = SeedStationUI.instance;
        station.OpenPanel();
        // Nine trade rows are built. Each row's child 1 is its first input, with the item icon at
        // child 0 and the amount as xN at child 1, here 25 of item 560.
        Assert.Equal(9, station.content.childCount);
        Transform firstInput = station.content.GetChild(0).GetChild(1);
        Assert.Same(GameManager.instance.items[560].texture, firstInput.GetChild(0).GetComponent<Image>().sprite);
        Assert.Equal("x25", firstInput.GetChild(1).GetComponent<TextMeshProUGUI>().text);

        // The inventory holds 30 of item 560 and 2 of item 167.
        Assert.True(TradeButton(0).interactable);   // 25 and 1
        Assert.False(TradeButton(1).interactable);  // 25 and 5: too few of the second input
        Assert.False(TradeButton(3).interactable);  // 300 and 1: too few of the first input
        // A disabled trade relabels its button rather than hiding it.
        Assert.Equal("Not Enough", TradeButton(1).transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);

        // Trading sends the row index, here 2, and shows a yellow status until a result handler
        // replaces it.
        Click(TradeButton(2));
        Assert.Equal("<color=yellow>Trading...</color>", station.statusText.text);
        Assert.Equal(new[] { "seedStationTrade(2)" }, Sent());
        station.OnTradeFailed();
        Assert.Equal("<color=red>Not enough items!</color>", station.statusText.text);

        // Dropping item 560 to 20, below row 0's 25, shows only once the rows are rebuilt after a
        // success. At 0.4 s row 0 is still enabled; by 0.6 s the nine rows are rebuilt with row 0
        // disabled and row 2 still enabled.
        Inventory.items[1].quantity = 20;
        station.OnTradeSuccess();
        Assert.Equal("<color=green>Trade successful!</color>", station.statusText.text);
        Run(0.4f);
        Assert.True(TradeButton(0).interactable);
        Run(0.2f);
        Assert.Equal(9, station.content.childCount);
        Assert.False(TradeButton(0).interactable);
        Assert.True(TradeButton(2).interactable);
    }

    [Fact]
    public void SmokehouseTakesTheChosenFishAndShowsTheCountdown()
    {
        Frame();
        SmokehouseUI smokehouse = SmokehouseUI.instance;
        smokehouse.OpenPanel(position);
        Assert.True(smokehouse.smokehousePanel.activeSelf);
        // All zeros mean the smokehouse is empty, so the add view shows.
        smokehouse.OnDataReceived(position, 0, 0, 0);
        Assert.True(smokehouse.addFishView.activeSelf);

        // Selection takes two steps: the select box arms the pick, and the next inventory click
        // (slot 2, item 167) fills the box with that item's icon at full alpha.
        Click(smokehouse.selectFishBoxButton);
        ClickSlot(2);
        Assert.Same(GameManager.instance.items[167].texture, smokehouse.selectFishBoxIcon.sprite);
        Assert.Equal(1f, smokehouse.selectFishBoxIcon.color.a);
        smokehouse.quantityInput.text = "2";
        Click(smokehouse.addItemButton);

        // The last value is seconds left: 3725 = 3600 + 120 + 5, shown as 1h 2m 5s. The add view
        // gives way to the cooking view.
        smokehouse.OnDataReceived(position, 167, 2, 3725);
        Assert.False(smokehouse.addFishView.activeSelf);
        Assert.True(smokehouse.cookingView.activeSelf);
        Assert.EndsWith("please come back in 1h 2m 5s.", smokehouse.cookingText.text);
        Assert.Equal(new[] { "smokehouseRequest((11.00, 3.00))", "smokehouseAddItem((11.00, 3.00), 167, 2)" }, Sent());
        // After adding, no block is left selected for placing.
        Assert.Equal(0, WorldManager.instance.currentBlockToPlaceID);
    }

    [Fact]
    public void SmokehouseRefusesABadQuantityAndAMissingFish()
    {
        Frame();
        SmokehouseUI smokehouse = SmokehouseUI.instance;
        smokehouse.OpenPanel(position);
        // With no fish chosen, adding is ignored, with no error notification and no packet.
        smokehouse.quantityInput.text = "3";
        Click(smokehouse.addItemButton);
        Assert.False(UIController.instance.notificationPanel.activeSelf);

        Click(smokehouse.selectFishBoxButton);
        ClickSlot(1);
        // Each refused quantity raises the same error and sends nothing: empty, non-numeric, zero,
        // negative, or above int.MaxValue (2147483647).
        foreach (string quantity in new[] { "", "two", "0", "-4", "99999999999" })
        {
            smokehouse.quantityInput.text = quantity;
            Click(smokehouse.addItemButton);
            ShowsError("Enter a valid quantity!");
        }
        // The notification closes on its own within 2.1 seconds.
        Run(2.1f);
        Assert.False(UIController.instance.notificationPanel.activeSelf);
        Assert.Equal(new[] { "smokehouseRequest((11.00, 3.00))" }, Sent());
    }

    [Fact]
    public void StorageBoxShowsItsSlotsAndAddsAndRetrieves()
    {
        Frame();
        StorageBoxUI box = StorageBoxUI.instance;
        box.OpenPanel(position);
        // Ids and counts are parallel arrays of five slots, and two non-zero ids give 2/5. An
        // empty slot hides its icon with alpha 0 and blank text.
        box.OnDataReceived(position, "Angler", new[] { 560, 0, 167, 0, 0 }, new[] { 10, 0, 1, 0, 0 });
        Assert.Equal("Items in the storage box (2/5)", box.countText.text);
        Assert.Same(GameManager.instance.items[560].texture, box.slotIcons[0].sprite);
        Assert.Equal("10", box.slotQuantities[0].text);
        Assert.Equal(0f, box.slotIcons[1].color.a);
        Assert.Equal("", box.slotQuantities[1].text);

        // Of the six clicks below, only two send. Adding takes the next non-empty inventory slot,
        // slot 0 with the lure 211, and retrieving takes the next non-empty box slot, sent by its
        // index 2.
        Click(box.slotButtons[2]);  // not in retrieve mode
        Click(box.addItemButton);
        ClickSlot(5);               // an empty inventory slot
        ClickSlot(0);
        Click(box.retrieveButton);
        Click(box.slotButtons[1]);  // an empty slot
        Click(box.slotButtons[2]);
        Assert.Equal(new[] { "storageBoxRequest((11.00, 3.00))", "storageBoxAddItem((11.00, 3.00), 211)",
            "storageBoxRetrieveItem((11.00, 3.00), 2)" }, Sent());
    }

    [Fact]
    public void PanelsIgnoreRepliesForAnotherPosition()
    {
        Frame();
        Vector2 other = new Vector2(2, 3);
        StorageBoxUI.instance.OpenPanel(position);
        // A reply for (2, 3) while the panel shows (11, 3) changes nothing: the count stays blank,
        // the smokehouse keeps its add view and the vending machine keeps its loading text.
        StorageBoxUI.instance.OnDataReceived(other, "Angler", new[] { 560, 0, 0, 0, 0 }, new[] { 1, 0, 0, 0, 0 });
        Assert.Equal("", StorageBoxUI.instance.countText.text);

        SmokehouseUI.instance.OpenPanel(position);
        SmokehouseUI.instance.OnDataReceived(other, 167, 1, 60);
        Assert.True(SmokehouseUI.instance.addFishView.activeSelf);

        VendingMachineUI.instance.OpenPanel(position);
        VendingMachineUI.instance.OnDataReceived(other, "Angler", 144, 1, 1, 1, 0, false);
        Assert.Equal("Loading...", VendingMachineUI.instance.emptyText.text);
    }

    [Fact]
    public void VendingMachineListsSellsAndCollects()
    {
        Frame();
        VendingMachineUI machine = VendingMachineUI.instance;
        machine.OpenPanel(position);
        // Until a reply arrives, the panel shows Loading and hides the add button.
        Assert.True(machine.vendingPanel.activeSelf);
        Assert.Equal("Loading...", machine.emptyText.text);
        Assert.False(machine.addItemButton.gameObject.activeSelf);

        // After the name come item id, count, items per sale, price, earnings, and a flag. The
        // flag set shows the listing side (add, take, earnings, add stock); cleared, it shows the
        // buying side. Nothing listed reads as no items for sale.
        machine.OnDataReceived(position, "Angler", 0, 0, 0, 0, 0, true);
        Assert.Equal("No items for sale.", machine.emptyText.text);
        Assert.True(machine.addItemButton.gameObject.activeSelf);
        Click(machine.addItemButton);
        Assert.True(machine.addItemView.activeSelf);
        // Listing needs an item picked from the inventory (slot 1, item 560), a count and a price.
        // Accept sends them as 560, 10, 2.
        Click(machine.selectItemBoxButton);
        ClickSlot(1);
        Assert.Same(GameManager.instance.items[560].texture, machine.selectItemBoxIcon.sprite);
        machine.countInput.text = "10";
        machine.priceInput.text = "2";
        Click(machine.acceptButton);

        // Item 144 with count 10, 1 item per sale, price 2 and earnings 1. The price text
        // pluralises each side on its own (2 World Locks per 1 item), and earnings of 1 read World
        // Lock.
        machine.OnDataReceived(position, "Angler", 144, 10, 1, 2, 1, true);
        Assert.True(machine.listedView.activeSelf);
        Assert.Equal("Golden Pickaxe", machine.listedItemNameText.text);
        Assert.Equal("Count: 10", machine.listedCountText.text);
        Assert.Equal("Price: 2 World Locks per 1 item", machine.listedPriceText.text);
        Assert.Equal("Earnings: 1 World Lock", machine.listedProceedsText.text);
        Assert.Equal("Take items", machine.actionButtonText.text);
        // With the flag set, the action button takes the items back by sending a collect. The
        // add-stock view names the listed item and sends only the amount.
        Click(machine.actionButton);
        Click(machine.openAddStockButton);
        Assert.True(machine.addStockView.activeSelf);
        Assert.Equal("Add more Golden Pickaxe", machine.addStockItemNameText.text);
        machine.addStockAmountInput.text = "5";
        Click(machine.addStockConfirmButton);

        // No item listed but earnings of 7 bring in the earnings view, whose claim button also
        // sends collect.
        machine.OnDataReceived(position, "Angler", 0, 0, 0, 0, 7, true);
        Assert.True(machine.earningsView.activeSelf);
        Assert.Equal("World Lock Earnings: 7", machine.earningsText.text);
        Click(machine.claimButton);

        // With the flag cleared, the listing becomes a purchase. Buy sends vendingMachineBuy,
        // earnings and add stock are hidden, and price 1 for 3 items reads 1 World Lock per 3
        // items.
        machine.OnDataReceived(position, "Angler", 144, 9, 3, 1, 7, false);
        Assert.Equal("Buy", machine.actionButtonText.text);
        Assert.Equal("Price: 1 World Lock per 3 items", machine.listedPriceText.text);
        Assert.False(machine.listedProceedsText.gameObject.activeSelf);
        Assert.False(machine.openAddStockButton.gameObject.activeSelf);
        Click(machine.actionButton);
        Assert.Equal(new[] { "vendingMachineRequest((11.00, 3.00))", "vendingMachineSetItem((11.00, 3.00), 560, 10, 2)",
            "vendingMachineCollect((11.00, 3.00))", "vendingMachineAddStock((11.00, 3.00), 5)",
            "vendingMachineCollect((11.00, 3.00))", "vendingMachineBuy((11.00, 3.00))" }, Sent());

        // The cancel button closes the whole panel.
        Click(machine.listedCancelButton);
        Assert.False(machine.vendingPanel.activeSelf);
    }

    [Fact]
    public void VendingMachineChecksItemCountPriceAndStock()
    {
        Frame();
        VendingMachineUI machine = VendingMachineUI.instance;
        machine.OpenPanel(position);
        // With the flag cleared there is no add button at all.
        machine.OnDataReceived(position, "Angler", 0, 0, 0, 0, 0, false);
        Assert.False(machine.addItemButton.gameObject.activeSelf);

        machine.OnDataReceived(position, "Angler", 0, 0, 0, 0, 0, true);
        Click(machine.addItemButton);
        machine.countInput.text = "1";
        machine.priceInput.text = "1";
        // An item must be chosen before count or price are judged. Every refusal below leaves
        // Sent() unchanged.
        Click(machine.acceptButton);
        ShowsError("Select an item first!");

        Click(machine.selectItemBoxButton);
        ClickSlot(0);
        foreach (string[] input in new[] { new[] { "", "1" }, new[] { "ten", "1" }, new[] { "0", "1" }, new[] { "-2", "1" } })
        {
            machine.countInput.text = input[0];
            machine.priceInput.text = input[1];
            Click(machine.acceptButton);
            ShowsError("Enter a valid count!");
        }
        foreach (string price in new[] { "", "free", "0", "-1" })
        {
            machine.countInput.text = "1";
            machine.priceInput.text = price;
            Click(machine.acceptButton);
            ShowsError("Enter a valid price!");
        }

        // A listed item 211 with the flag set opens the add-stock view, whose amount gets the same
        // kind of checks.
        machine.OnDataReceived(position, "Angler", 211, 1, 1, 1, 0, true);
        Click(machine.openAddStockButton);
        foreach (string amount in new[] { "", "many", "0", "-5" })
        {
            machine.addStockAmountInput.text = amount;
            Click(machine.addStockConfirmButton);
            ShowsError("Enter a valid amount!");
        }
        Click(machine.addStockCancelButton);
        // Opening another position closes the add-stock view and at once sends that position's
        // request.
        machine.OpenPanel(new Vector2(2, 3));  // another machine, before its reply
        Assert.False(machine.addStockView.activeSelf);
        Assert.Equal(new[] { "vendingMachineRequest((11.00, 3.00))", "vendingMachineRequest((2.00, 3.00))" }, Sent());
    }
}
