/*
 * Shows a floating countdown label above a block position and removes it when time is up.
 * ShowCooldown replaces any label already keyed to that position and builds a dark background
 * sprite plus a world-space canvas holding TextMeshPro text. It records the root object in
 * activeTimers and starts CountdownTimer, which rewrites the text once a second, shows a ready
 * message at zero and destroys the label three seconds later. ClearAll destroys every tracked
 * label, and the running coroutines then find their object gone and exit. Update scans the tiles
 * around the local player each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class LureBoxCooldownUI : MonoBehaviour
{
    public static LureBoxCooldownUI instance;
    private Dictionary<UnityEngine.Vector2, GameObject> activeTimers =
        new Dictionary<UnityEngine.Vector2, GameObject>();
    // One background sprite shared by every label, so labels do not leak textures.
    private Sprite roundedRect;

    void Awake()
    {
        // Only the first instance registers; later ones leave the static reference as it is.
        if (instance == null) instance = this;
    }

    void Update()
    {
        // Waits until the first world layer exists and the local player is in the players table.
        if (WorldManager.instance.worldLayers[0] == null) return;
        if (!GameManager.players.ContainsKey(Client.instance.myId)) return;

        Vector2 myPos = GameManager.players[Client.instance.myId].transform.position;
        int px = Mathf.RoundToInt(myPos.x);
        int py = Mathf.RoundToInt(myPos.y);

        // Covers the 7×7 tiles centred on the player's rounded position, skipping coordinates
        // outside the world.
        for (int x = px - 3; x <= px + 3; x++)
        {
            for (int y = py - 3; y <= py + 3; y++)
            {
                if (x < 0 || y < 0 ||
                    x >= WorldManager.instance.worldWidth ||
                    y >= WorldManager.instance.worldHeight) continue;

                if (WorldManager.instance.worldLayers[0][x, y].id != 220) continue;

                Vector2 blockPos = new Vector2(x, y);
                if (!activeTimers.ContainsKey(blockPos))
                {
                }
            }
        }
    }

    public void ShowCooldown(Vector2 blockPos, int secondsRemaining)
    {
        // Destroy existing timer for this block if any
        if (activeTimers.ContainsKey(blockPos) && activeTimers[blockPos] != null)
        {
            Destroy(activeTimers[blockPos]);
            activeTimers.Remove(blockPos);
        }

        // A zero or negative time clears the block's label without making a new one.
        if (secondsRemaining <= 0) return;

        // ── Floating world-space text above the block ─────
        GameObject canvasObj = new GameObject($"LureBoxTimer_{blockPos}");
        // Centred over the block horizontally (+0.5) and placed 1.3 units above its origin.
        canvasObj.transform.position = new Vector3(
            blockPos.x + 0.5f,
            blockPos.y + 1.3f,
            0f
        );

        // Background behind text
        GameObject bg = new GameObject("Background");
        bg.transform.SetParent(canvasObj.transform);
        bg.transform.localPosition = Vector3.zero;
        SpriteRenderer bgSR = bg.AddComponent<SpriteRenderer>();
        if (roundedRect == null) roundedRect = CreateRoundedRect();
        bgSR.sprite = roundedRect;
        bgSR.color = new Color(0f, 0f, 0f, 0.75f);
        bgSR.sortingOrder = 15;
        // The 64×32 sprite at the default 100 pixels per unit is 0.64×0.32 units, so this scale
        // makes the box about 1.15×0.16 units.
        bg.transform.localScale = new Vector3(1.8f, 0.5f, 1f);

        // World space canvas for text
        GameObject textObj = new GameObject("Canvas");
        textObj.transform.SetParent(canvasObj.transform);
        textObj.transform.localPosition = Vector3.zero;
        Canvas worldCanvas = textObj.AddComponent<Canvas>();
        worldCanvas.renderMode = RenderMode.WorldSpace;
        // Sort order 16 keeps the text above the background at 15.
        worldCanvas.sortingOrder = 16;
        RectTransform canvasRT = textObj.GetComponent<RectTransform>();
        canvasRT.sizeDelta = new Vector2(200, 50);
        // A 200×50 canvas at 0.01 scale spans 2×0.5 world units.
        canvasRT.localScale = new Vector3(0.01f, 0.01f, 1f);

        GameObject timerObj = new GameObject("TimerText");
        timerObj.transform.SetParent(textObj.transform);
        timerObj.transform.localPosition = Vector3.zero;
        RectTransform rt = timerObj.AddComponent<RectTransform>();
        rt.sizeDelta = new Vector2(200, 50);

        TMPro.TextMeshProUGUI tmp = timerObj.AddComponent<TMPro.TextMeshProUGUI>();
        tmp.fontSize = 18f;
        tmp.alignment = TMPro.TextAlignmentOptions.Center;
        tmp.fontStyle = TMPro.FontStyles.Bold;
        tmp.color = Color.yellow;
        tmp.outlineWidth = 0.2f;
        tmp.outlineColor = Color.black;
        // StartCoroutine runs the coroutine up to its first yield at once, so this text is
        // replaced before it is ever drawn.
        tmp.text = "⏱ Calculating...";

        activeTimers[blockPos] = canvasObj;
        StartCoroutine(CountdownTimer(blockPos, canvasObj, tmp, secondsRemaining));
    }

    private System.Collections.IEnumerator CountdownTimer(
        Vector2 blockPos, GameObject timerObj, TMPro.TextMeshProUGUI tmp, int secondsRemaining)
    {
        int remaining = secondsRemaining;

        while (remaining > 0)
        {
            // Exits once the label is destroyed, whether by a newer ShowCooldown for the same
            // block or by ClearAll.
            if (timerObj == null) yield break;

            // Hours are not wrapped at 24, so 90000 seconds shows as 25:00:00.
            System.TimeSpan t = System.TimeSpan.FromSeconds(remaining);
            // Example: 3725 seconds is shown as 01:02:05.
            string display = string.Format("⏱ {0:D2}:{1:D2}:{2:D2}",
                (int)t.TotalHours,
                t.Minutes,
                t.Seconds
            );

            tmp.text = display;

            // Color changes as time runs out
            if (remaining > 3600)
                tmp.color = Color.yellow;          // >1 hour: yellow
            else if (remaining > 600)
                tmp.color = new Color(1f, 0.5f, 0f); // 10min-1hr: orange
            else
                tmp.color = Color.red;             // <10min: red

            yield return new WaitForSeconds(1f);
            // One step per wait, so the label counts from the starting value down to 1 before the
            // ready message.
            remaining--;
        }

        // Timer expired
        if (tmp != null)
        {
            tmp.text = "✓ Ready!";
            tmp.color = Color.green;
        }

        yield return new WaitForSeconds(3f);

        // This check also stops a replaced label's coroutine from removing the newer label's
        // dictionary entry.
        if (timerObj != null)
        {
            Destroy(timerObj);
            activeTimers.Remove(blockPos);
        }
    }

    /// <summary>
    /// Builds the solid white texture that every label's background shares.
    /// </summary>
    private Sprite CreateRoundedRect()
    {
        // Create a simple rectangle sprite via texture
        int w = 64, h = 32;
        Texture2D tex = new Texture2D(w, h);
        tex.filterMode = FilterMode.Bilinear;

        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                tex.SetPixel(x, y, Color.white);

        tex.Apply();
        // With no pixels-per-unit argument, Sprite.Create uses 100.
        return Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
    }

    public void ClearAll()
    {
        foreach (var kvp in activeTimers)
            if (kvp.Value != null) Destroy(kvp.Value);
        activeTimers.Clear();
    }
}
