using UnityEngine;

/// <summary>
/// One item: an entry of GameManager.items, or a stack in an inventory slot.
/// </summary>
public class GameItem
{
    public int id;
    public int quantity;
    public string name;
    public Sprite texture;
}
