using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world the server sent: its layers of blocks, its size and its signs, and the item the
/// player has selected.
/// </summary>
public class WorldManager : MonoBehaviour
{
    public static WorldManager instance;

    // Each layer is a Block[worldWidth, worldHeight], null until a world is loaded. Layer 0 holds
    // the blocks the player stands on and uses.
    public Block[][,] worldLayers = new Block[1][,];
    public int worldWidth;
    public int worldHeight;

    // The item id that the player has selected.
    public int currentBlockToPlaceID;

    // The world's signs by position, each with its text.
    public Dictionary<Vector2, string> signs = new Dictionary<Vector2, string>();

    /// <summary>
    /// A loaded world has a Block in every cell; air is id 0.
    /// </summary>
    public class Block
    {
        public int id;
        public GameObject gameObject;
    }

    void Awake()
    {
        if (instance == null) instance = this;
    }
}
