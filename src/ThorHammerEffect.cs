/*
 * Plays a one-shot lightning strike at a point. Spawn creates a host object under the effects
 * container and starts the PlayEffect coroutine on it. The coroutine builds a bolt and a wider
 * bluish glow above the point, flashes them in, flickers them, fades them out and destroys them.
 * It then spawns an impact burst and finally destroys its host. Sprites and the additive material
 * are built lazily and cached in static fields shared by every strike, and each impact particle is
 * driven by a BurstParticle given a velocity, lifetime and starting size.
 */
using UnityEngine;

public class ThorHammerEffect : MonoBehaviour
{
    public static void Spawn(Vector2 position)
    {
        var obj = new GameObject("ThorHammerEffect");
        // Requires GameManager.instance.effects to exist before any strike is spawned.
        obj.transform.SetParent(GameManager.instance.effects.transform);
        obj.transform.position = position;
        var script = obj.AddComponent<ThorHammerEffect>();
        // The coroutine runs on the new component, so destroying the host early would stop the
        // sequence.
        script.StartCoroutine(script.PlayEffect(position));
    }

    /// <summary>
    /// Each impact particle takes one of these at random.
    /// </summary>
    private static readonly Color[] thunderColors = new Color[]
    {
        new Color(1f, 1f, 0.2f),
        new Color(1f, 0.9f, 0.0f),
        new Color(0.8f, 0.8f, 1.0f),
        new Color(1f, 1f, 1f),
        new Color(0.9f, 1f, 0.3f),
    };

    private System.Collections.IEnumerator PlayEffect(Vector2 position)
    {
        // ── 1. Choose bolt sprite ─────────────────────────────────────────
        Sprite boltSprite = Random.value > 0.5f ? GetTunda1() : GetTunda2();

        // ── 2. Spawn lightning bolt from top of screen ────────────────────
        var boltObj = new GameObject("LightningBolt");
        boltObj.transform.SetParent(GameManager.instance.effects.transform);

        float boltHeight = 4f;
        // The centre sits boltHeight × 0.5 + 3 above the target, which is 5 units for a boltHeight
        // of 4.
        boltObj.transform.position = new Vector2(position.x, position.y + boltHeight * 0.5f + 3f);
        boltObj.transform.localScale = new Vector3(1.2f, boltHeight, 1f);

        var boltSR = boltObj.AddComponent<SpriteRenderer>();
        boltSR.sprite = boltSprite;
        boltSR.material = GetAdditiveMat();
        boltSR.sortingOrder = 2005;
        // Starts fully transparent so the flash-in ramps up from zero.
        boltSR.color = new Color(1f, 1f, 1f, 0f);

        // ── 3. Glow layer ─────────────────────────────────────────────────
        var glowObj = new GameObject("LightningGlow");
        glowObj.transform.SetParent(GameManager.instance.effects.transform);
        glowObj.transform.position = new Vector2(position.x, position.y + boltHeight * 0.5f + 3f);
        // Wider than the bolt (2.5 against 1.2) and sorted one step behind it.
        glowObj.transform.localScale = new Vector3(2.5f, boltHeight, 1f);

        var glowSR = glowObj.AddComponent<SpriteRenderer>();
        glowSR.sprite = boltSprite;
        glowSR.material = GetAdditiveMat();
        glowSR.sortingOrder = 2004;
        glowSR.color = new Color(0.5f, 0.8f, 1f, 0f);

        // ── 4. Fast flash in ──────────────────────────────────────────────
        float flashDuration = 0.08f;
        float elapsed = 0f;
        // A frame-based ramp over 0.08 s: the bolt alpha follows t and the glow reaches 60% of it.
        // The last frame can push t slightly past 1.
        while (elapsed < flashDuration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / flashDuration;
            boltSR.color = new Color(1f, 1f, 1f, t);
            glowSR.color = new Color(0.5f, 0.8f, 1f, t * 0.6f);
            yield return null;
        }

        // ── 5. Hold — flicker a few times ────────────────────────────────
        yield return new WaitForSeconds(0.08f);

        // Three random flickers, each with alpha 0.3–1 held 0.03–0.07 s, so this phase lasts about
        // 0.09–0.21 s.
        for (int i = 0; i < 3; i++)
        {
            float flicker = Random.Range(0.3f, 1.0f);
            boltSR.color = new Color(1f, 1f, 1f, flicker);
            glowSR.color = new Color(0.5f, 0.8f, 1f, flicker * 0.5f);
            yield return new WaitForSeconds(Random.Range(0.03f, 0.07f));
        }

        // ── 6. Fade out ───────────────────────────────────────────────────
        float fadeDuration = 0.12f;
        elapsed = 0f;
        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            // t falls from 1 to 0 or below over 0.12 s, and the glow fades at half the bolt's
            // alpha.
            float t = 1f - (elapsed / fadeDuration);
            boltSR.color = new Color(1f, 1f, 1f, t);
            glowSR.color = new Color(0.5f, 0.8f, 1f, t * 0.5f);
            yield return null;
        }

        // The bolt and glow are gone before the impact appears.
        Destroy(boltObj);
        Destroy(glowObj);

        // ── 7. Spawn impact burst ─────────────────────────────────────────
        SpawnImpact(position);

        // The host is destroyed last; the impact objects are separate and live on through their
        // BurstParticle.
        Destroy(gameObject);
    }

    private void SpawnImpact(Vector2 position)
    {
        // White-hot core
        for (int i = 0; i < 20; i++)
        {
            var obj = new GameObject("ThunderImpact");
            obj.transform.SetParent(GameManager.instance.effects.transform);
            // Particles start spread ±0.15 sideways and 0.3–0.5 below the target.
            obj.transform.position = position + new Vector2(
                Random.Range(-0.15f, 0.15f),
                Random.Range(-0.5f, -0.3f));

            float size = Random.Range(0.3f, 0.8f);
            obj.transform.localScale = Vector3.one * size;

            var sr = obj.AddComponent<SpriteRenderer>();
            sr.sprite = GetCircleSprite();
            sr.material = GetAdditiveMat();
            sr.sortingOrder = 2004;
            sr.color = thunderColors[Random.Range(0, thunderColors.Length)];

            // Scatter sideways like trident
            float angle = Random.Range(-30f, 210f) * Mathf.Deg2Rad;
            float speed = Random.Range(4f, 12f);
            Vector2 vel = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle) * 0.5f) * speed;

            var burst = obj.AddComponent<BurstParticle>();
            burst.velocity = vel;
            burst.lifetime = Random.Range(0.2f, 0.45f);
            burst.initialSize = size;
        }

        // Ground flash — wide flat ellipse
        for (int i = 0; i < 3; i++)
        {
            var obj = new GameObject("GroundFlash");
            obj.transform.SetParent(GameManager.instance.effects.transform);
            obj.transform.position = new Vector2(position.x, position.y - 0.4f);

            float size = Random.Range(0.8f, 1.8f);
            // Scaling by 2 × size wide and 0.4 × size tall makes a 5:1 ellipse that stays put and
            // lives 0.1–0.2 s.
            obj.transform.localScale = new Vector3(size * 2f, size * 0.4f, 1f);

            var sr = obj.AddComponent<SpriteRenderer>();
            sr.sprite = GetCircleSprite();
            sr.material = GetAdditiveMat();
            sr.sortingOrder = 2003;
            sr.color = new Color(1f, 1f, 0.8f, 1f);

            var burst = obj.AddComponent<BurstParticle>();
            burst.velocity = Vector2.zero;
            burst.lifetime = Random.Range(0.1f, 0.2f);
            burst.initialSize = size;
        }
    }
    // ── Sprite / Material helpers ─────────────────────────────────────────

    private static Sprite _cachedTunda1;
    private static Sprite _cachedTunda2;
    private static Material _additiveMat;
    private static Sprite _cachedCircle;

    private static Sprite GetTunda1()
    {
        // A missing texture leaves the field null, so the load is retried on every call.
        if (_cachedTunda1 != null) return _cachedTunda1;
        var tex = Resources.Load<Texture2D>("Images/UI/tunda1");
        if (tex != null)
            _cachedTunda1 = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),
                                          new Vector2(0.5f, 0.5f), 32f);
        return _cachedTunda1;
    }

    private static Sprite GetTunda2()
    {
        if (_cachedTunda2 != null) return _cachedTunda2;
        var tex = Resources.Load<Texture2D>("Images/UI/tunda2");
        if (tex != null)
            _cachedTunda2 = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),
                                          new Vector2(0.5f, 0.5f), 32f);
        return _cachedTunda2;
    }

    private static Material GetAdditiveMat()
    {
        if (_additiveMat != null) return _additiveMat;
        // The additive particle shader's SrcAlpha/One blending adds colour onto what is behind, so
        // overlapping particles brighten toward white; Sprites/Default has fixed alpha blending.
        _additiveMat = new Material(Shader.Find("Legacy Shaders/Particles/Additive"));
        _additiveMat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
        _additiveMat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
        // Depth writes are turned off for the additive particles.
        _additiveMat.SetInt("_ZWrite", 0);
        return _additiveMat;
    }

    /// <summary>
    /// Builds a 16×16 soft dot with alpha (1 − dist/8)²: 1 at the centre, 0.25 at distance 4, and 0
    /// from distance 8 outward.
    /// </summary>
    private static Sprite GetCircleSprite()
    {
        if (_cachedCircle != null) return _cachedCircle;
        int size = 16;
        var tex = new Texture2D(size, size);
        tex.filterMode = FilterMode.Bilinear;
        float center = size / 2f;
        for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++)
            {
                float dist = Vector2.Distance(new Vector2(x, y), new Vector2(center, center));
                float alpha = Mathf.Clamp01(1f - (dist / center));
                alpha *= alpha;
                tex.SetPixel(x, y, new Color(1f, 1f, 1f, alpha));
            }
        // Apply uploads the SetPixel changes; without it the GPU copy would not show them.
        tex.Apply();
        _cachedCircle = Sprite.Create(tex, new Rect(0, 0, size, size),
                                      new Vector2(0.5f, 0.5f), 32f);
        return _cachedCircle;
    }
}
