/*
 * Plain holder pairing a scene object with a GameItem; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class TradeSlot
{
    public GameObject gameObject;
    public GameItem item;
}
