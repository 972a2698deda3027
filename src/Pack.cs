/*
 * Serializable data record for a pack: IDs, text, cost, item ID and count arrays, logo texture ID,
 * scene object.
 */
using UnityEngine;

[System.Serializable]
public class Pack
{
    public int id;
    public int categoryID;
    public string title;
    public string description;
    public int cost;
    public int[] itemIDs;
    public int[] itemCounts;
    public int logoTextureID;
    public GameObject gameobject;
}
