using UnityEngine;

/// <summary>
/// Sits on the local player. Tells whether the player stands on a solid block.
/// </summary>
public class MovementManager : MonoBehaviour
{
    public bool isGrounded;

    void FixedUpdate()
    {
        WorldManager world = WorldManager.instance;
        Collider2D solid = null;
        foreach (Collider2D c in GetComponents<Collider2D>())
            if (!c.isTrigger) { solid = c; break; }
        if (solid == null || world == null || world.worldLayers[0] == null)
        {
            isGrounded = false;
            return;
        }

        // The layer-0 block right under the solid collider, as FallDebugger finds it: tiles are
        // centred on integer coordinates, so a tile's top is at y + 0.5.
        Bounds b = solid.bounds;
        int x = Mathf.RoundToInt(b.center.x);
        int y = Mathf.RoundToInt(b.min.y - 0.5f);
        isGrounded = x >= 0 && y >= 0 && x < world.worldWidth && y < world.worldHeight
            && world.worldLayers[0][x, y].id != 0;
    }
}
