/*
 * Plays a one-shot effect. Spawn builds a scythe sprite 7 units above the clicked point, and each
 * frame Update speeds it up toward that point while spinning it. When it gets within 0.15 units,
 * it spawns an impact and destroys itself. The impact creates 50 random burst particles, three
 * rings of 16, 20 and 24 evenly spaced particles, and 6 still core particles. Each is parented
 * under GameManager's effects object, gets its own circle sprite and additive material, and is
 * driven by a BurstParticle given a velocity, lifetime and initial size.
 */
using UnityEngine;

/// <summary>
/// Shoots a void scythe dropping from above to the clicked position.
/// Creates a burst of void particles when it arrives.
/// </summary>
public class VoidScytheProjectile : MonoBehaviour
{
    /// <summary>
    /// Destination set by Spawn; always the clicked point.
    /// </summary>
    private Vector2 _target;
    /// <summary>
    /// Starting speed in units per second; Update raises it every frame.
    /// </summary>
    private float _speed = 15f;
    /// <summary>
    /// Makes the impact spawn only once, since Destroy takes effect only at the end of the frame.
    /// </summary>
    private bool _arrived = false;
    private SpriteRenderer _sr;

    public static void Spawn(Vector2 clickPos)
    {
        // Spawn high above the target
        Vector2 spawnPos = new Vector2(clickPos.x, clickPos.y + 7f);

        GameObject obj = new GameObject("VoidScytheProjectile");
        obj.transform.position = spawnPos;

        SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
        sr.sprite = GameManager.instance.items[568].texture;
        // Same layer as the burst particles; rings draw at 2002 below them and the core at 2004
        // above.
        sr.sortingOrder = 2003;
        obj.transform.localScale = Vector3.one * 3f;
        obj.transform.rotation = Quaternion.Euler(0, 0, -90f);

        // Fields are assigned right after AddComponent, before the component's first Update runs.
        VoidScytheProjectile proj = obj.AddComponent<VoidScytheProjectile>();
        proj._target = clickPos;
        proj._sr = sr;
    }

    void Update()
    {
        if (_arrived) return;

        // Speeds up by 45 units/s²; covering the 7-unit drop from 15 units/s takes about 0.32 s
        // (15t + 22.5t² = 7).
        _speed += 45f * Time.deltaTime;
        // MoveTowards never overshoots, so the position lands exactly on the target and the
        // distance check below fires.
        transform.position = Vector2.MoveTowards(transform.position, _target, _speed * Time.deltaTime);

        // Spin
        transform.Rotate(0, 0, 90f * Time.deltaTime);

        if (Vector2.Distance(transform.position, _target) < 0.15f)
        {
            _arrived = true;
            SpawnImpact(_target);
            Destroy(gameObject);
        }
    }

    private void SpawnImpact(Vector2 position)
    {
        // BURST: 50 particles exploding outward with bright colors
        int burstCount = 50;
        // Each burst particle gets a jitter of ±0.4 in x and ±0.3 in y, a size of 0.6–1.4, a
        // random color and direction, a speed of 8–20 and a life of 0.5–0.9 s.
        for (int i = 0; i < burstCount; i++)
        {
            GameObject obj = new GameObject("VoidBurst");
            obj.transform.SetParent(GameManager.instance.effects.transform);
            obj.transform.position = position + new Vector2(
                UnityEngine.Random.Range(-0.4f, 0.4f),
                UnityEngine.Random.Range(-0.3f, 0.3f));
            float size = UnityEngine.Random.Range(0.6f, 1.4f);
            obj.transform.localScale = Vector3.one * size;

            SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
            // Every particle builds a fresh circle sprite and its own material instance.
            sr.sprite = CreateCircleSprite();
            sr.sortingOrder = 2003;

            // With the blend set to SrcAlpha/One, color is added scaled by alpha, so overlapping
            // particles brighten; ZWrite is off for transparent drawing.
            Material particleMat = new Material(Shader.Find("Legacy Shaders/Particles/Additive"));
            particleMat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            particleMat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
            particleMat.SetInt("_ZWrite", 0);
            sr.material = particleMat;

            // Bright void colors
            Color[] burstColors = new Color[] {
                new Color(0.5f, 0f, 1f),    // bright violet
                new Color(0.7f, 0f, 1f),    // electric purple
                new Color(0.3f, 0f, 0.8f),  // deep void blue
                new Color(0.9f, 0.5f, 1f),  // hot pink
                new Color(0.6f, 0f, 1f),    // neon purple
                new Color(1f, 1f, 1f),      // white flash
            };
            // Random.Range with ints excludes the maximum, so any index from 0 to 5 can be picked.
            sr.color = burstColors[UnityEngine.Random.Range(0, burstColors.Length)];

            // A random direction in degrees, converted to radians for Cos and Sin.
            float angle = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;
            float speed = UnityEngine.Random.Range(8f, 20f);
            Vector2 vel = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * speed;

            BurstParticle burst = obj.AddComponent<BurstParticle>();
            burst.velocity = vel;
            burst.lifetime = UnityEngine.Random.Range(0.5f, 0.9f);
            burst.initialSize = size;
        }

        // RINGS: multiple expanding rings for visual spectacle
        int[] ringCounts = new int[] { 16, 20, 24 };
        float[] baseSpeeds = new float[] { 18f, 14f, 10f };
        float[] ringSizes = new float[] { 0.5f, 0.7f, 0.9f };
        float[] lifetimes = new float[] { 0.35f, 0.5f, 0.65f };

        // The ring index picks the count, speed, size, lifetime and color; ring 0 is the fastest,
        // smallest and shortest-lived.
        for (int ring = 0; ring < 3; ring++)
        {
            int count = ringCounts[ring];
            for (int i = 0; i < count; i++)
            {
                // Even spacing: ring 0 puts 16 particles every 22.5 degrees, and ring 2 puts 24
                // every 15 degrees.
                float angle = (float)i / count * 360f * Mathf.Deg2Rad;

                GameObject obj = new GameObject("VoidRing");
                obj.transform.SetParent(GameManager.instance.effects.transform);
                obj.transform.position = position;
                float size = ringSizes[ring] + UnityEngine.Random.Range(-0.1f, 0.1f);
                obj.transform.localScale = Vector3.one * size;

                SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
                sr.sprite = CreateCircleSprite();
                sr.sortingOrder = 2002;

                Material particleMat = new Material(Shader.Find("Legacy Shaders/Particles/Additive"));
                particleMat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                particleMat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
                particleMat.SetInt("_ZWrite", 0);
                sr.material = particleMat;

                // One color per ring
                Color[] ringColors = new Color[] {
                    new Color(0.8f, 0.2f, 1f),  // violet-pink
                    new Color(0.6f, 0f, 1f),    // purple
                    new Color(1f, 0.5f, 1f),    // pink-magenta
                };
                sr.color = ringColors[ring];

                // A ±1 jitter, so ring 0 particles travel at 17–19 units/s.
                float speed = baseSpeeds[ring] + UnityEngine.Random.Range(-1f, 1f);
                Vector2 vel = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * speed;

                BurstParticle burst = obj.AddComponent<BurstParticle>();
                burst.velocity = vel;
                burst.lifetime = lifetimes[ring];
                burst.initialSize = size;
            }
        }

        // CENTER FLASH: bright white/void core at impact point
        for (int i = 0; i < 6; i++)
        {
            // Core particles sit within ±0.2 of the impact, do not move, and live only 0.15–0.3 s.
            GameObject obj = new GameObject("VoidCore");
            obj.transform.SetParent(GameManager.instance.effects.transform);
            obj.transform.position = position + new Vector2(
                UnityEngine.Random.Range(-0.2f, 0.2f),
                UnityEngine.Random.Range(-0.2f, 0.2f));
            float size = UnityEngine.Random.Range(1.2f, 2.5f);
            obj.transform.localScale = Vector3.one * size;

            SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
            sr.sprite = CreateCircleSprite();
            sr.sortingOrder = 2004;

            Material particleMat = new Material(Shader.Find("Legacy Shaders/Particles/Additive"));
            particleMat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            particleMat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
            particleMat.SetInt("_ZWrite", 0);
            sr.material = particleMat;

            Color[] coreColors = new Color[] {
                new Color(1f, 1f, 1f),      // white
                new Color(0.9f, 0.6f, 1f),  // pink-white
                new Color(0.7f, 0f, 1f),    // deep violet
            };
            // The colors cycle by index, so the six particles give white, pink-white and violet
            // twice each.
            sr.color = coreColors[i % coreColors.Length];

            BurstParticle burst = obj.AddComponent<BurstParticle>();
            burst.velocity = Vector2.zero;
            burst.lifetime = UnityEngine.Random.Range(0.15f, 0.3f);
            burst.initialSize = size;
        }
    }

    private Sprite CreateCircleSprite()
    {
        // A 16×16 texture with a radial falloff centered at (8, 8).
        int texSize = 16;
        Texture2D tex = new Texture2D(texSize, texSize);
        tex.filterMode = FilterMode.Bilinear;
        float center = texSize / 2f;
        for (int y = 0; y < texSize; y++)
        {
            for (int x = 0; x < texSize; x++)
            {
                float dist = Vector2.Distance(new Vector2(x, y), new Vector2(center, center));
                // Alpha is (1 − dist/8)², clamped: the center pixel is 1, a pixel 4 away is 0.25,
                // and pixels 8 or more away are 0, so the corners are transparent.
                float alpha = Mathf.Clamp01(1f - (dist / center));
                alpha = alpha * alpha;
                tex.SetPixel(x, y, new Color(1, 1, 1, alpha));
            }
        }
        // Apply uploads the SetPixel changes; without it the texture would not show them.
        tex.Apply();
        // Centered pivot at 32 pixels per unit makes the sprite 0.5 world units wide at scale 1; a
        // burst size of 1.4 gives 0.7 units.
        return Sprite.Create(tex, new Rect(0, 0, texSize, texSize), new Vector2(0.5f, 0.5f), 32f);
    }
}
