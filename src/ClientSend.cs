using UnityEngine;

/// <summary>
/// The client's requests to the game server: each sends one packet, named after its request and
/// carrying its arguments in order.
/// </summary>
public static class ClientSend
{
    /// <summary>
    /// Quest packets carry no arguments, only the request name.
    /// </summary>
    public static void QuestRequest() { Client.instance.SendData("questRequest"); }
    public static void QuestStart() { Client.instance.SendData("questStart"); }
    public static void QuestSubmit() { Client.instance.SendData("questSubmit"); }
    public static void QuestSkip() { Client.instance.SendData("questSkip"); }

    /// <summary>
    /// The index is sent as given; no range check is made here.
    /// </summary>
    public static void SeedStationTrade(int _index) { Client.instance.SendData("seedStationTrade", _index); }

    public static void SmokehouseRequest(Vector2 _position) { Client.instance.SendData("smokehouseRequest", _position); }

    /// <summary>
    /// Arguments go into the packet in parameter order, so reordering parameters changes the packet
    /// layout.
    /// </summary>
    public static void SmokehouseAddItem(Vector2 _position, int _itemID, int _quantity)
    {
        Client.instance.SendData("smokehouseAddItem", _position, _itemID, _quantity);
    }

    public static void StorageBoxRequest(Vector2 _position) { Client.instance.SendData("storageBoxRequest", _position); }

    public static void StorageBoxAddItem(Vector2 _position, int _itemID)
    {
        Client.instance.SendData("storageBoxAddItem", _position, _itemID);
    }

    public static void StorageBoxRetrieveItem(Vector2 _position, int _slot)
    {
        Client.instance.SendData("storageBoxRetrieveItem", _position, _slot);
    }

    public static void VendingMachineRequest(Vector2 _position) { Client.instance.SendData("vendingMachineRequest", _position); }

    public static void VendingMachineSetItem(Vector2 _position, int _itemID, int _count, int _price)
    {
        Client.instance.SendData("vendingMachineSetItem", _position, _itemID, _count, _price);
    }

    public static void VendingMachineCollect(Vector2 _position) { Client.instance.SendData("vendingMachineCollect", _position); }
    public static void VendingMachineBuy(Vector2 _position) { Client.instance.SendData("vendingMachineBuy", _position); }

    public static void VendingMachineAddStock(Vector2 _position, int _amount)
    {
        Client.instance.SendData("vendingMachineAddStock", _position, _amount);
    }

    public static void FishingLineStart(Vector2 _waterPos) { Client.instance.SendData("fishingLineStart", _waterPos); }
    public static void FishingLineStop() { Client.instance.SendData("fishingLineStop"); }

    /// <summary>
    /// Unlike the others, the method name and the packet name differ: this sends fishingRequest.
    /// </summary>
    public static void SendFishingRequest(int _blockID, int _x, int _y, int _lureID)
    {
        Client.instance.SendData("fishingRequest", _blockID, _x, _y, _lureID);
    }
}
