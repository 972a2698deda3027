/*
 * Plain data holder pairing a GameItem with its GameObject and a nextTime value.
 */
using UnityEngine;

public class Slot
{
    public GameItem item;
    public GameObject gameObject;
    public float nextTime;
}
