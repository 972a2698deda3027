/*
 * Draws a fishing line and a bobbing float for any number of players at once, keyed by player ID.
 * StartFishingForPlayer creates a line and a bobber and stores them in activeFishingVisuals.
 * Update then repositions both every frame from the player's transform and the fixed water point,
 * drawing a sagging Bézier curve between them. TriggerBiteForPlayer switches the bobber into a
 * faster dipping motion, and StopFishingForPlayer destroys the objects. Splashes run as
 * coroutines, and every line and splash reuses one lazily built material and circle sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FishingLineRenderer : MonoBehaviour {
    public static FishingLineRenderer instance;

    [Header("Line Settings")]
    public int lineSegments = 20;
    public float lineWidth = 0.03f;
    public Color lineColor = Color.white;

    [Header("Default Rod Tip Offset (fallback)")]
    public float defaultRodTipOffsetX = 0.3f;
    public float defaultRodTipOffsetY = 0.5f;

    [Header("Bobber Settings")]
    public float bobSpeed = 2f;
    public float bobAmount = 0.05f;

    [Space(10)]
    [Header("Per-Rod Tip Offsets")]
    public List<RodTipOffset> rodOffsets = new List<RodTipOffset>();

    /// <summary>
    /// Maps a rod item ID to its own tip offset. In Update, the first of a player's clothes that
    /// matches any entry here wins; if none match, the default offsets are used.
    /// </summary>
    [Serializable]
    public class RodTipOffset {
        public int   rodItemID;
        public float offsetX;
        public float offsetY;
    }

    [Space(10)]
    [Header("Splash Settings")]
    public int   splashParticleCount = 8;
    public float splashDuration = 0.5f;

    private class FishingVisual {
        public LineRenderer lineRenderer;
        public GameObject   bobberObject;
        public Transform    playerTransform;
        public Vector2      waterPos;
        public bool         fishBiting;
    }

    /// <summary>
    /// One entry per player ID. Starting again for the same ID replaces the entry after destroying
    /// the old objects.
    /// </summary>
    Dictionary<int, FishingVisual> activeFishingVisuals = new Dictionary<int, FishingVisual>();

    // Built once and shared by every line and splash, so casting does not leak new ones.
    private Material lineMaterial;
    private Sprite splashSprite;

    private void Awake() {
        // Only the first instance registers. A later one does not replace it.
        if (instance == null) instance = this;
    }

    private void Update() {
        // Update all active fishing visuals every frame
        foreach (var kvp in activeFishingVisuals) {
            FishingVisual fv = kvp.Value;
            // An entry whose player transform is gone is skipped, so its line and bobber stay
            // where they were last drawn.
            if (fv.playerTransform == null) continue;

            // Per-player rod tip offset (falls back to defaults if not configured)
            Vector2 tip = new Vector2(defaultRodTipOffsetX, defaultRodTipOffsetY);
            if (GameManager.players.ContainsKey(kvp.Key)) {
                // Check if this player has a fishing rod equipped and use its specific offset
                foreach (int clothItem in GameManager.players[kvp.Key].clothes) {
                    bool found = false;
                    foreach (var offset in rodOffsets) {
                        if (offset.rodItemID == clothItem) {
                            tip = new Vector2(offset.offsetX, offset.offsetY);
                            found = true;
                            break;
                        }
                    }
                    if (found) break;
                }
            }

            // A negative x scale puts the tip on the +x side, otherwise on the -x side. With
            // position (10,5), the default offset (0.3,0.5) and scale.x = 1, the tip is at
            // (9.7,5.5).
            float sign   = fv.playerTransform.localScale.x < 0 ? 1f : -1f;
            Vector2 rodTip = new Vector2(
                fv.playerTransform.position.x + tip.x * sign,
                fv.playerTransform.position.y + tip.y);

            // Bobber bob animation
            float bobOffset = Mathf.Sin(Time.time * bobSpeed) * bobAmount;
            // Biting replaces the symmetric ±bobAmount sway with dips three times faster. These
            // dips only go down from the water point, by up to 0.15.
            if (fv.fishBiting) {
                bobOffset = -Mathf.Abs(Mathf.Sin(Time.time * bobSpeed * 3f)) * 0.15f;
            }

            Vector2 bobberPos = new Vector2(fv.waterPos.x, fv.waterPos.y + bobOffset);

            // Update bobber position
            fv.bobberObject.transform.position = bobberPos;

            // Draw curved line from rod tip to bobber
            DrawCurvedLine(fv.lineRenderer, rodTip, bobberPos);
        }
    }

    /// <summary>Start fishing visual for a player.</summary>
    public void StartFishingForPlayer(int playerID, Vector2 waterPos, Transform playerTransform) {
        // Remove old if same player
        StopFishingForPlayer(playerID);

        FishingVisual fv = new FishingVisual();
        fv.playerTransform = playerTransform;
        fv.waterPos = waterPos;
        fv.fishBiting = false;

        // Create line renderer
        GameObject lineObj = new GameObject("FishingLine_" + playerID);
        fv.lineRenderer = lineObj.AddComponent<LineRenderer>();
        fv.lineRenderer.positionCount = lineSegments;
        fv.lineRenderer.startWidth = lineWidth;
        // The line tapers to half width at the bobber end.
        fv.lineRenderer.endWidth = lineWidth * 0.5f;
        if (lineMaterial == null) lineMaterial = new Material(Shader.Find("Sprites/Default"));
        fv.lineRenderer.material = lineMaterial;
        fv.lineRenderer.startColor = lineColor;
        fv.lineRenderer.endColor = lineColor;
        // Sorting orders 10, 11 and 12 keep the splash above the bobber and the bobber above the
        // line.
        fv.lineRenderer.sortingOrder = 10;

        // Create bobber sprite
        fv.bobberObject = new GameObject("Bobber_" + playerID);
        // The bobber sprite is taken from the shared item table entry 211, so GameManager.instance
        // must be loaded before a cast.
        Sprite bobberSprite = GameManager.instance.items[211].texture;
        SpriteRenderer bobberRenderer = fv.bobberObject.AddComponent<SpriteRenderer>();
        bobberRenderer.sprite = bobberSprite;
        bobberRenderer.sortingOrder = 11;
        fv.bobberObject.transform.localScale = Vector3.one * 0.5f;

        activeFishingVisuals[playerID] = fv;

        // Splash on cast
        SpawnSplash(waterPos);
    }

    /// <summary>Stop fishing visual for a specific player.</summary>
    public void StopFishingForPlayer(int playerID) {
        if (!activeFishingVisuals.ContainsKey(playerID)) return;
        FishingVisual fv = activeFishingVisuals[playerID];
        if (fv.lineRenderer != null) Destroy(fv.lineRenderer.gameObject);
        if (fv.bobberObject != null) Destroy(fv.bobberObject);
        activeFishingVisuals.Remove(playerID);
    }

    /// <summary>Trigger bite animation for a specific player.</summary>
    public void TriggerBiteForPlayer(int playerID) {
        if (!activeFishingVisuals.ContainsKey(playerID)) return;
        // The bite flag stays set until the visual is stopped; a second splash marks the bite.
        activeFishingVisuals[playerID].fishBiting = true;
        SpawnSplash(activeFishingVisuals[playerID].waterPos);
    }

    // ---- Local player helpers ----
    public void StartFishing(Vector2 waterPos, Transform player) {
        // Only draws locally; FishingManager sends the start message to the server itself.
        StartFishingForPlayer(Client.instance.myId, waterPos, player);
    }

    public void StopFishing() {
        StopFishingForPlayer(Client.instance.myId);
        // Unlike the start helper, this also tells the server the line is gone.
        ClientSend.FishingLineStop();
    }

    public void TriggerBite() {
        TriggerBiteForPlayer(Client.instance.myId);
    }

    private void DrawCurvedLine(LineRenderer lr, Vector2 start, Vector2 end) {
        Vector2 mid = (start + end) * 0.5f;
        // Sag grows with length but is clamped. A 2-unit line sags by 0.6, a 5-unit line by 0.8
        // rather than 1.5, and a 0.2-unit line by 0.1.
        float slack = Mathf.Clamp(Vector2.Distance(start, end) * 0.3f, 0.1f, 0.8f);
        Vector2 control = new Vector2(mid.x, mid.y - slack);

        for (int i = 0; i < lineSegments; i++) {
            // t runs from 0 to 1 inclusive, so the first and last of the lineSegments points land
            // exactly on the rod tip and the bobber.
            float t = (float)i / (lineSegments - 1);
            Vector2 point = QuadraticBezier(start, control, end, t);
            lr.SetPosition(i, new Vector3(point.x, point.y, 0));
        }
    }

    private Vector2 QuadraticBezier(Vector2 p0, Vector2 p1, Vector2 p2, float t) {
        float u = 1 - t;
        // At t = 0.5 this gives 0.25·p0 + 0.5·p1 + 0.25·p2, so the visible middle of the line sits
        // only half the slack below the straight midpoint.
        return u * u * p0 + 2 * u * t * p1 + t * t * p2;
    }

    private void SpawnSplash(Vector2 position) {
        StartCoroutine(SplashEffect(position));
    }

    private IEnumerator SplashEffect(Vector2 position) {
        GameObject[] particles = new GameObject[splashParticleCount];
        // Built on first splash and kept for all later ones.
        if (splashSprite == null) splashSprite = CreateCircleSprite(8);
        for (int i = 0; i < splashParticleCount; i++) {
            GameObject p = new GameObject("Splash_" + i);
            p.transform.position = position;
            SpriteRenderer sr = p.AddComponent<SpriteRenderer>();
            sr.sprite = splashSprite;
            sr.color = new Color(0.5f, 0.8f, 1f, 0.8f);
            sr.sortingOrder = 12;
            p.transform.localScale = Vector3.one * 0.08f;
            particles[i] = p;
        }

        float elapsed = 0f;
        while (elapsed < splashDuration) {
            elapsed += Time.deltaTime;
            float t = elapsed / splashDuration;

            for (int i = 0; i < splashParticleCount; i++) {
                if (particles[i] == null) continue;
                // Angles are spread evenly around a circle, but only their cosine is used.
                // Particles therefore fan out sideways up to 0.4 units, while all rise together in
                // an arc peaking at 0.3 when t = 0.5.
                float angle = (360f / splashParticleCount) * i * Mathf.Deg2Rad;
                float radius = t * 0.4f;
                float yOff = Mathf.Sin(t * Mathf.PI) * 0.3f;
                particles[i].transform.position = new Vector3(
                    position.x + Mathf.Cos(angle) * radius,
                    position.y + yOff, 0);
                SpriteRenderer sr = particles[i].GetComponent<SpriteRenderer>();
                // Alpha and scale both fall linearly to zero as t reaches 1.
                if (sr != null) sr.color = new Color(0.5f, 0.8f, 1f, 1f - t);
                particles[i].transform.localScale = Vector3.one * (0.08f * (1f - t));
            }
            yield return null;
        }

        // Null checks skip particles already destroyed elsewhere.
        foreach (var p in particles) {
            if (p != null) Destroy(p);
        }
    }

    private Sprite CreateCircleSprite(int resolution) {
        Texture2D tex = new Texture2D(resolution, resolution);
        tex.filterMode = FilterMode.Point;
        Vector2 center = new Vector2(resolution * 0.5f, resolution * 0.5f);
        float maxRadius = resolution * 0.5f;
        for (int y = 0; y < resolution; y++) {
            for (int x = 0; x < resolution; x++) {
                // Each pixel is measured from its lower-left corner to the centre. At resolution
                // 8, pixel (0,0) is about 5.66 from (4,4) and is clear, while pixel (7,4) is 3
                // away and is white.
                tex.SetPixel(x, y,
                    Vector2.Distance(new Vector2(x, y), center) <= maxRadius
                        ? Color.white : Color.clear);
            }
        }
        tex.Apply();
        // Pivot at the centre so a particle's position is the middle of the dot.
        return Sprite.Create(tex, new Rect(0, 0, resolution, resolution), new Vector2(0.5f, 0.5f));
    }
}
