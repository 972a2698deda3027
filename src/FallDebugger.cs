using UnityEngine;

/// <summary>
/// Debug tool for the PLAYER prefab: helps find out why the player falls through
/// platform-effector tiles.
///
/// Logs why it is not watching yet (once per reason) until the local player is
/// ready. After that it prints NOTHING while you stand on normal ground. It notes
/// the tile each frame while you stand. The instant your downward velocity goes
/// clearly negative with no jump, it prints a full report: player state and
/// collider, the tile you were standing on and its colliders, and the tile now
/// under your feet. It also prints a report when you hold left/right but the
/// player isn't moving horizontally.
///
/// To remove: delete the FallDebugger.cs script from the Player prefab.
/// </summary>
public class FallDebugger : MonoBehaviour {
    /// <summary>
    /// Solid (non-trigger) collider, Rigidbody2D and MovementManager are looked up lazily by Setup;
    /// nothing is watched until all three are found.
    /// </summary>
    private Rigidbody2D rb;
    private Collider2D col;
    private MovementManager mm;
    private bool announced;

    // what the player stood on, last time it was standing
    private int standX, standY;
    private GameObject standTile;
    private float standFeetAboveTop;

    private float prevVy;
    private Vector2 prevPos;
    private bool hasPrevPos;
    private float blockedTimer;            // time spent holding a direction without moving (sideways snag)
    private float lastStandTime = -10f, lastUpTime = -10f, lastLogTime = -10f,
                  lastBlockLogTime = -10f;
    private ContactPoint2D[] contacts = new ContactPoint2D[16];

    private bool Setup() {
        if (rb == null) rb = GetComponent<Rigidbody2D>();
        if (mm == null) mm = GetComponent<MovementManager>();
        if (col == null) {
            // The first non-trigger collider is taken as the player's body; trigger colliders are
            // skipped because they never hold the player up.
            foreach (Collider2D c in GetComponents<Collider2D>()) {
                if (!c.isTrigger) { col = c; break; }
            }
        }
        return rb != null && col != null && mm != null;
    }

    private string lastBlockedReason = "";

    /// <summary>Logs (once per distinct reason) why the debugger isn't watching yet.</summary>
    private void Blocked(string reason) {
        // Repeats of the same reason are suppressed, so a blocked state logs once and not every
        // physics step.
        if (reason == lastBlockedReason) return;
        lastBlockedReason = reason;
        Debug.Log("[FallDebug] not active: " + reason);
    }

    private void FixedUpdate() {
        if (!Setup()) {
            Blocked("waiting for components (Rigidbody2D=" + (rb != null) + ", solid collider=" + (col != null)
                + ", MovementManager=" + (mm != null) + ") on '" + name + "'");
            return;
        }
        if (WorldManager.instance == null || WorldManager.instance.worldLayers[0] == null) {
            Blocked("world not loaded yet"); return;
        }
        if (Client.instance == null || GameManager.players == null
            || !GameManager.players.ContainsKey(Client.instance.myId)) {
            Blocked("local player is not registered in GameManager.players yet"); return;
        }
        // The script can sit on every player prefab, but only the copy on the local player
        // reports; remote copies stay blocked here.
        if (GameManager.players[Client.instance.myId].gameObject != gameObject) {
            Blocked("'" + name + "' is NOT the local player object");
            return;
        }
        if (!announced) {
            announced = true;
            Debug.Log("[FallDebug] RUNNING on local player '" + name + "' (collider: " + col.GetType().Name
                + "). Walk around until you fall.");
        }

        Bounds b = col.bounds;
        float feetY = b.min.y;
        // Tiles are centred on integer coordinates, so a tile's top is at y + 0.5. Feet at 3.02
        // give RoundToInt(2.52) = 3, while feet at 2.98 give RoundToInt(2.48) = 2.
        int tx = Mathf.RoundToInt(b.center.x);
        int ty = Mathf.RoundToInt(feetY - 0.5f);     // tile directly under the feet

        // Detect a sideways snag BEFORE the fall: you keep pressing a direction, but
        // you're not actually moving. rb.velocity is unreliable here (a blocked run can
        // still show velocity even though the transform isn't moving), so we watch the
        // actual transform: input held, transform not progressing.
        float vy = rb.velocity.y;
        Vector2 pos = transform.position;
        // A step of more than one unit in one physics step is treated as a teleport rather than
        // physics movement.
        if (hasPrevPos && (pos - prevPos).magnitude > 1f) {
            Debug.Log("[FallDebug] POSITION JUMP from " + prevPos + " to " + pos + " (velocity "
                + rb.velocity + "). Something moved the player directly.");
        }
        // On the first sample there is no previous position, so moved is set to 1 to keep the snag
        // timer from starting.
        float moved = hasPrevPos ? Mathf.Abs(pos.x - prevPos.x) : 1f;
        if (Mathf.Abs(Input.GetAxisRaw("Horizontal")) > 0.1f && moved < 0.01f) {
            blockedTimer += Time.fixedDeltaTime;
        } else {
            blockedTimer = 0f;
        }
        // The snag must last more than 0.25 s of held input, and reports are throttled to one per
        // second.
        if (blockedTimer > 0.25f && Time.time - lastBlockLogTime > 1f) {
            lastBlockLogTime = Time.time;
            ReportBlocked(feetY);
        }
        prevPos = pos;
        hasPrevPos = true;

        if (vy > 1f) lastUpTime = Time.time;
        // while clearly standing (not mid-jump), remember what we're on
        if (Mathf.Abs(vy) < 0.5f) {
            lastStandTime = Time.time;
            standX = tx; standY = ty;
            standTile = GetTile(tx, ty);
            // This is the feet height above the standing tile's top. With feetY 3.02 and ty 3, it
            // gives 3.02 - 3.5 = -0.48.
            standFeetAboveTop = feetY - (ty + 0.5f);
        }

        // fall started: was standing a moment ago, not jumping, downward velocity
        // just turned clearly negative
        if (prevVy >= -3f && vy < -3f
            && Time.time - lastStandTime < 0.5f
            && Time.time - lastUpTime > 0.5f
            && Time.time - lastLogTime > 0.5f) {
            lastLogTime = Time.time;
            Report("DROP started from standing (no jump)", feetY, tx, ty);
        }
        // prevVy is updated last so the crossing test above compares against the previous step's
        // value.
        prevVy = vy;
    }

    private GameObject GetTile(int x, int y) {
        if (x < 0 || y < 0 || x >= WorldManager.instance.worldWidth
            || y >= WorldManager.instance.worldHeight) return null;
        WorldManager.Block blk = WorldManager.instance.worldLayers[0][x, y];
        return blk != null ? blk.gameObject : null;
    }

    /// <summary>
    /// -1 marks positions outside the world and empty cells, keeping log lines printable at world
    /// edges.
    /// </summary>
    private int IdAt(int x, int y) {
        if (x < 0 || y < 0 || x >= WorldManager.instance.worldWidth
            || y >= WorldManager.instance.worldHeight) return -1;
        WorldManager.Block blk = WorldManager.instance.worldLayers[0][x, y];
        return blk != null ? blk.id : -1;
    }

    private string DescribeTile(GameObject tile) {
        if (tile == null) return "no tile object";
        BoxCollider2D box = tile.GetComponent<BoxCollider2D>();
        PlatformEffector2D eff = tile.GetComponent<PlatformEffector2D>();
        EdgeCollider2D edge = tile.GetComponent<EdgeCollider2D>();
        string boxStr = box == null ? "none" : "enabled=" + box.enabled + " trigger=" + box.isTrigger
            + " size=" + box.size + " offset=" + box.offset + " byEffector=" + box.usedByEffector;
        string effStr = eff == null ? "none" : "oneWay=" + eff.useOneWay + " grouping=" + eff.useOneWayGrouping
            + " surfaceArc=" + eff.surfaceArc + " sideArc=" + eff.sideArc;
        string edgeStr = edge == null ? "none" : "enabled=" + edge.enabled + " points=" + edge.pointCount;
        return "box: " + boxStr + " | effector: " + effStr + " | edge: " + edgeStr;
    }

    private void ReportBlocked(float feetY) {
        // the wall/slope you're stuck against in move direction: any enabled collider near us
        int n = col.GetContacts(contacts);
        string hits = "";
        for (int i = 0; i < n; i++) {
            ContactPoint2D cp = contacts[i];
            // Either side of a contact can be this collider, so the other side is picked
            // explicitly.
            Collider2D other = cp.collider == col ? cp.otherCollider : cp.collider;
            if (other == null) continue;
            Vector3 tp = other.transform.position;
            // Tile coordinates come from the collider's transform, which matches IdAt only for
            // colliders on tile objects.
            int hx = Mathf.RoundToInt(tp.x), hy = Mathf.RoundToInt(tp.y);
            hits += "  - '" + other.name + "' " + other.GetType().Name + " at tile (" + hx + "," + hy
                + ") id=" + IdAt(hx, hy) + " normal=" + cp.normal + " point=" + cp.point
                + " | enabled=" + other.enabled + " trigger=" + other.isTrigger + "\n";
        }
        Debug.Log("[FallDebug] BLOCKED sideways (holding left/right but not moving)\n"
            + "player pos=" + transform.position + " feetY=" + feetY.ToString("F3")
            + " isGrounded=" + mm.isGrounded + "\n"
            + "touching " + n + " collider(s):\n" + hits);
    }

    private void Report(string reason, float feetY, int tx, int ty) {
        Debug.Log("[FallDebug] " + reason + "\n"
            + "player pos=" + transform.position + " vel=" + rb.velocity + " feetY=" + feetY.ToString("F3") + "\n"
            + "was standing on tile (" + standX + "," + standY + ") id=" + IdAt(standX, standY)
            + " top=" + (standY + 0.5f).ToString("F3") + " feetAboveTop(when standing)="
            + standFeetAboveTop.ToString("F3") + "\n"
            + "that tile now: " + DescribeTile(standTile) + "\n"
            + "neighbors of that tile: left id=" + IdAt(standX - 1, standY)
            + " right id=" + IdAt(standX + 1, standY) + "\n"
            + "tile under feet NOW: (" + tx + "," + ty + ") id=" + IdAt(tx, ty) + "\n"
            + "player collider: " + col.GetType().Name + " size=" + col.bounds.size
            + " | colliders on player: " + GetComponents<Collider2D>().Length + "\n"
            + "rb: interpolation=" + rb.interpolation + " detection=" + rb.collisionDetectionMode
            + " gravityScale=" + rb.gravityScale + " drag=" + rb.drag
            + " | fixedDeltaTime=" + Time.fixedDeltaTime
            + " | isGrounded=" + mm.isGrounded);
    }
}
