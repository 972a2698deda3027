/*
 * Shows semi-transparent overlay sprites within reach of the local player, but only while item 8
 * is the block selected to place. The overlays go on sign positions and on cached positions of
 * listed block IDs in world layer 0. Each frame, Update walks the sign keys and the cached block
 * set: it creates an overlay through CreateOverlay when a position is within reachRange and
 * destroys it when the position is out of reach. It then purges overlays whose position is in
 * neither source. Both sources share one overlays dictionary keyed by position, so a position that
 * is both a sign and a listed block gets a single overlay. Blocks get overlays only after
 * RefreshBlockCollectors has filled the cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class SignToolTip : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the first instance that wakes; later instances leave it unchanged.
    /// </summary>
    public static SignToolTip instance;

    [Header("Settings")]
    public float reachRange = 4f;
    /// <summary>
    /// Alpha of the white tint put on every overlay's renderer.
    /// </summary>
    public float overlayAlpha = 0.6f;
    public Sprite toolSprite; // leave empty to use item 8's sprite

    /// <summary>
    /// Keyed by grid position. A value can turn null when its object is destroyed elsewhere, and
    /// Update treats a null value as missing and recreates the overlay.
    /// </summary>
    private Dictionary<Vector2, GameObject> overlays = new Dictionary<Vector2, GameObject>();

    // All block IDs that should show the tooltip overlay when placed in world layer 0
    private static readonly HashSet<int> interactableBlockIDs = new HashSet<int>
    {
        357,
        554,
        555,
        556,
        557,
        558,
        562,
        567,
        589
    };

    // All matching block positions cached from world layer 0
    private HashSet<Vector2> interactableBlockPositions = new HashSet<Vector2>();

    void Awake()
    {
        if (instance == null) instance = this;
    }

    // Call this once after world layers are fully loaded so block positions are cached
    public void RefreshBlockCollectors()
    {
        // Clearing first makes the cache match only the current layer contents, so positions whose
        // block changed drop out.
        interactableBlockPositions.Clear();

        if (WorldManager.instance.worldLayers[0] == null) return;

        for (int x = 0; x < WorldManager.instance.worldWidth; x++)
        {
            for (int y = 0; y < WorldManager.instance.worldHeight; y++)
            {
                // Scans every cell, worldWidth × worldHeight lookups. Blocks placed or changed
                // later are not seen until the next call.
                if (interactableBlockIDs.Contains(WorldManager.instance.worldLayers[0][x, y].id))
                    interactableBlockPositions.Add(new Vector2(x, y));
            }
        }
    }

    void Update()
    {
        // Only active when sign is equipped as active tool
        if (WorldManager.instance.currentBlockToPlaceID != 8)
        {
            // Runs every frame while another item is selected; on an empty dictionary it does no
            // work.
            ClearAll();
            return;
        }

        // Skips the frame, leaving existing overlays as they are, until the local player, the sign
        // data and layer 0 all exist.
        if (!GameManager.players.ContainsKey(Client.instance.myId)) return;
        if (WorldManager.instance.signs == null) return;
        if (WorldManager.instance.worldLayers[0] == null) return;

        Vector2 playerPos = GameManager.players[Client.instance.myId].transform.position;

        // --- Sign block overlays ---
        foreach (Vector2 signPos in WorldManager.instance.signs.Keys)
        {
            if (Vector2.Distance(playerPos, signPos) <= reachRange)
            {
                // The null test uses Unity's overloaded equality, so an overlay destroyed outside
                // this class counts as missing and is rebuilt.
                if (!overlays.ContainsKey(signPos) || overlays[signPos] == null)
                    CreateOverlay(signPos);
            }
            else
            {
                if (overlays.ContainsKey(signPos) && overlays[signPos] != null)
                {
                    Destroy(overlays[signPos]);
                    overlays.Remove(signPos);
                }
            }
        }

        // --- Interactable block overlays (cached positions on world layer 0) ---
        foreach (Vector2 blockPos in interactableBlockPositions)
        {
            if (Vector2.Distance(playerPos, blockPos) <= reachRange)
            {
                if (!overlays.ContainsKey(blockPos) || overlays[blockPos] == null)
                    CreateOverlay(blockPos);
            }
            else
            {
                if (overlays.ContainsKey(blockPos) && overlays[blockPos] != null)
                {
                    Destroy(overlays[blockPos]);
                    overlays.Remove(blockPos);
                }
            }
        }

        // Cleanup destroyed/removed signs
        List<Vector2> toRemove = new List<Vector2>();
        // Keys are collected in toRemove and removed afterwards, because a Dictionary cannot be
        // changed while it is being enumerated.
        foreach (var kvp in overlays)
        {
            Vector2 pos = kvp.Key;
            bool isSign = WorldManager.instance.signs.ContainsKey(pos);
            bool isBlock = interactableBlockPositions.Contains(pos);
            // Catches signs deleted from the sign dictionary and positions dropped by
            // RefreshBlockCollectors, which the two loops above no longer reach.
            if (!isSign && !isBlock)
            {
                if (kvp.Value != null) Destroy(kvp.Value);
                toRemove.Add(pos);
            }
        }
        foreach (Vector2 pos in toRemove)
            overlays.Remove(pos);
    }

    /// <summary>
    /// Positions are truncated to ints for the bounds check. An out-of-grid position gets no
    /// overlay and is tried again on every frame it stays in reach.
    /// </summary>
    void CreateOverlay(Vector2 signPos)
    {
        int gridX = (int)signPos.x;
        int gridY = (int)signPos.y;
        if (gridX < 0 || gridX >= WorldManager.instance.worldWidth) return;
        if (gridY < 0 || gridY >= WorldManager.instance.worldHeight) return;

        GameObject overlayObj = new GameObject("SignOverlay_" + signPos);
        // Grid coordinates are used directly as world coordinates at z = 0.
        overlayObj.transform.position = new Vector3(signPos.x, signPos.y, 0f);

        SpriteRenderer sr = overlayObj.AddComponent<SpriteRenderer>();
        // Falls back to item 8's texture when no toolSprite is assigned.
        sr.sprite = toolSprite != null ? toolSprite : GameManager.instance.items[8].texture;
        sr.color = new Color(1f, 1f, 1f, overlayAlpha);
        sr.sortingOrder = 8;

        overlayObj.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        overlayObj.AddComponent<SignOverlayPulse>();

        // The indexer both adds a new key and overwrites a null entry left by an externally
        // destroyed object.
        overlays[signPos] = overlayObj;
    }

    public void ClearAll()
    {
        // Destroys each live overlay and then empties the dictionary, so the next in-range frame
        // rebuilds overlays from scratch.
        foreach (var kvp in overlays)
        {
            if (kvp.Value != null) Destroy(kvp.Value);
        }
        overlays.Clear();
    }
}
