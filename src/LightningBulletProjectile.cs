/*
 * Fires a glowing projectile from an origin toward a target point and surrounds it with additive
 * particle sprites. Spawn builds the bullet object and attaches this component. Each frame, Update
 * drops a trail particle, sometimes adds a zap spark, and moves the bullet; on arrival it calls
 * SpawnImpact and destroys the bullet. SpawnIdleEffect and SpawnTrailEffect emit loose particle
 * clouds with no bullet. Each particle is a new GameObject under the game's effects object,
 * carrying a BurstParticle whose velocity, lifetime and initial size are set here. All sprites
 * share one drawn circle sprite and one additive material, both built on first use and cached
 * statically.
 */
using UnityEngine;

public class LightningBulletProjectile : MonoBehaviour
{
    private Vector2 _target;
    private bool _arrived = false;
    private SpriteRenderer _sr;
    /// <summary>
    /// World units per second: a 7-unit shot arrives in 0.2 seconds.
    /// </summary>
    private float _speed = 35f;

    /// <summary>
    /// One colour is picked at random per particle; the three-argument Color constructor sets alpha
    /// to 1.
    /// </summary>
    private static readonly Color[] lightningColors = new Color[]
    {
        new Color(0.5f, 0.8f, 1f),
        new Color(0.7f, 0.9f, 1f),
        new Color(1f, 1f, 1f),
        new Color(0.3f, 0.7f, 1f),
        new Color(0.8f, 1f, 1f),
    };

    public static void Spawn(Vector2 origin, Vector2 target)
    {
        GameObject obj = new GameObject("LightningBullet");
        obj.transform.position = origin;

        SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
        sr.sprite = GetCircleSprite();
        sr.material = GetAdditiveMaterial();
        // Sort orders layer the effect: idle and trail clouds 1999, zaps 2001, trail and rings
        // 2002, bullet and impact sparks 2003, impact cores 2004 on top.
        sr.sortingOrder = 2003;

        Color c = lightningColors[UnityEngine.Random.Range(0, lightningColors.Length)];
        c.a = 1f;
        sr.color = c;
        sr.color = new Color(1f, 1f, 1f, 1f);

        obj.transform.localScale = Vector3.one * 1f;

        // Update first runs on a later frame, so setting _target and _sr right after AddComponent
        // is in time.
        LightningBulletProjectile bullet = obj.AddComponent<LightningBulletProjectile>();
        bullet._target = target;
        bullet._sr = sr;
    }

    private void Update()
    {
        if (_arrived) return;

        // One trail particle per frame, so density follows frame rate: a 0.2 second flight at 60
        // fps leaves about 12.
        SpawnTrailParticle(transform.position);

        // Random.value lies in [0, 1], so a zap appears on about 40% of frames.
        if (UnityEngine.Random.value > 0.6f)
        {
            SpawnZap(transform.position);
        }

        // MoveTowards never overshoots, so a frame step longer than the remaining distance lands
        // exactly on the target and the arrival test below passes.
        transform.position = Vector2.MoveTowards(
            transform.position, _target, _speed * Time.deltaTime
        );

        if (Vector2.Distance(transform.position, _target) < 0.15f)
        {
            _arrived = true;
            SpawnImpact(_target);
            Destroy(gameObject);
        }
    }

    private void SpawnTrailParticle(Vector2 position)
    {
        GameObject obj = new GameObject("LightningTrail");
        obj.transform.SetParent(GameManager.instance.effects.transform);
        // Jitter of up to 0.08 units on each axis keeps the trail from looking like a ruled line.
        obj.transform.position = position + new Vector2(
            UnityEngine.Random.Range(-0.08f, 0.08f),
            UnityEngine.Random.Range(-0.08f, 0.08f)
        );
        float size = UnityEngine.Random.Range(0.5f, 1f);
        obj.transform.localScale = Vector3.one * size;

        SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
        sr.sprite = GetCircleSprite();
        sr.material = GetAdditiveMaterial();
        sr.sortingOrder = 2002;
        sr.color = lightningColors[UnityEngine.Random.Range(0, lightningColors.Length)];

        // Small random drift, each axis within ±0.3, with a short 0.25–0.5 second life.
        BurstParticle burst = obj.AddComponent<BurstParticle>();
        burst.velocity = new Vector2(
            UnityEngine.Random.Range(-0.3f, 0.3f),
            UnityEngine.Random.Range(-0.3f, 0.3f)
        );
        burst.lifetime = UnityEngine.Random.Range(0.25f, 0.5f);
        burst.initialSize = size;
    }

    private void SpawnZap(Vector2 position)
    {
        GameObject obj = new GameObject("LightningZap");
        obj.transform.SetParent(GameManager.instance.effects.transform);
        obj.transform.position = position;
        // The circle sprite is 0.5 units wide at scale 1, so zaps are only about 0.04–0.09 units
        // across.
        float size = UnityEngine.Random.Range(0.08f, 0.18f);
        obj.transform.localScale = Vector3.one * size;

        SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
        sr.sprite = GetCircleSprite();
        sr.material = GetAdditiveMaterial();
        sr.sortingOrder = 2001;
        sr.color = new Color(0.6f, 0.9f, 1f, 1f);

        // A random angle turned into a unit vector with cos and sin, then scaled by speed; every
        // spawner below builds its velocities the same way.
        float angle = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;
        float speed = UnityEngine.Random.Range(1f, 4f);
        Vector2 vel = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * speed;

        BurstParticle burst = obj.AddComponent<BurstParticle>();
        burst.velocity = vel;
        burst.lifetime = UnityEngine.Random.Range(0.05f, 0.12f);
        burst.initialSize = size;
    }

    private void SpawnImpact(Vector2 position)
    {
        // The impact has three layers: 35 fast random sparks, two evenly spaced rings, and four
        // motionless bright cores.
        int count = 35;
        for (int i = 0; i < count; i++)
        {
            GameObject obj = new GameObject("LightningBurst");
            obj.transform.SetParent(GameManager.instance.effects.transform);
            obj.transform.position = position + new Vector2(
                UnityEngine.Random.Range(-0.2f, 0.2f),
                UnityEngine.Random.Range(-0.2f, 0.2f)
            );
            float size = UnityEngine.Random.Range(0.6f, 1.4f);
            obj.transform.localScale = Vector3.one * size;

            SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
            sr.sprite = GetCircleSprite();
            sr.material = GetAdditiveMaterial();
            sr.sortingOrder = 2003;
            sr.color = lightningColors[UnityEngine.Random.Range(0, lightningColors.Length)];

            float angle = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;
            float speed = UnityEngine.Random.Range(6f, 16f);
            Vector2 vel = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * speed;

            BurstParticle burst = obj.AddComponent<BurstParticle>();
            burst.velocity = vel;
            burst.lifetime = UnityEngine.Random.Range(0.3f, 0.6f);
            burst.initialSize = size;
        }

        // Parallel arrays indexed by ring: ring 0 is 14 white particles at speed 16 lasting 0.28
        // s; ring 1 is 20 blue ones at speed 10 lasting 0.42 s.
        int[] ringCounts = new int[] { 14, 20 };
        float[] ringSpeeds = new float[] { 16f, 10f };
        float[] ringLifetimes = new float[] { 0.28f, 0.42f };
        float[] ringSizes = new float[] { 0.25f, 0.4f };

        for (int ring = 0; ring < 2; ring++)
        {
            for (int i = 0; i < ringCounts[ring]; i++)
            {
                // Even spacing: ring 0 steps 360/14 ≈ 25.7 degrees and ring 1 steps 18 degrees;
                // only speed and size are jittered, so the ring shape holds.
                float angle = (float)i / ringCounts[ring] * 360f * Mathf.Deg2Rad;
                GameObject obj = new GameObject("LightningRing");
                obj.transform.SetParent(GameManager.instance.effects.transform);
                obj.transform.position = position;
                float size = ringSizes[ring] + UnityEngine.Random.Range(-0.05f, 0.05f);
                obj.transform.localScale = Vector3.one * size;

                SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
                sr.sprite = GetCircleSprite();
                sr.material = GetAdditiveMaterial();
                sr.sortingOrder = 2002;
                sr.color = ring == 0 ? new Color(1f, 1f, 1f, 1f) : new Color(0.4f, 0.8f, 1f, 1f);

                float speed = ringSpeeds[ring] + UnityEngine.Random.Range(-1f, 1f);
                Vector2 vel = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * speed;

                BurstParticle burst = obj.AddComponent<BurstParticle>();
                burst.velocity = vel;
                burst.lifetime = ringLifetimes[ring];
                burst.initialSize = size;
            }
        }

        for (int i = 0; i < 4; i++)
        {
            GameObject obj = new GameObject("LightningCore");
            obj.transform.SetParent(GameManager.instance.effects.transform);
            obj.transform.position = position + new Vector2(
                UnityEngine.Random.Range(-0.1f, 0.1f),
                UnityEngine.Random.Range(-0.1f, 0.1f)
            );
            float size = UnityEngine.Random.Range(1f, 2f);
            obj.transform.localScale = Vector3.one * size;

            SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
            sr.sprite = GetCircleSprite();
            sr.material = GetAdditiveMaterial();
            sr.sortingOrder = 2004;
            Color[] coreColors = new Color[] { new Color(1f, 1f, 1f), new Color(0.7f, 0.9f, 1f), new Color(0.4f, 0.8f, 1f) };
            // i % 3 cycles the three colours, so the four cores get white, pale blue, blue, then
            // white again.
            sr.color = coreColors[i % 3];

            BurstParticle burst = obj.AddComponent<BurstParticle>();
            // Zero velocity keeps the cores at the impact point while they live 0.1–0.2 seconds.
            burst.velocity = Vector2.zero;
            burst.lifetime = UnityEngine.Random.Range(0.1f, 0.2f);
            burst.initialSize = size;
        }
    }

    private static Material _additiveMat;
    private static Material GetAdditiveMaterial()
    {
        if (_additiveMat != null) return _additiveMat;
        // The additive particle shader blends source-alpha over one, adding light, so overlapping
        // particles brighten; Sprites/Default would ignore the blend settings below.
        _additiveMat = new Material(Shader.Find("Legacy Shaders/Particles/Additive"));
        _additiveMat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
        _additiveMat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
        _additiveMat.SetInt("_ZWrite", 0);
        return _additiveMat;
    }

    public static void SpawnIdleEffect(Vector2 position)
    {
        // The exclusive upper bound gives 3 to 5 particles.
        int count = UnityEngine.Random.Range(3, 6);
        for (int i = 0; i < count; i++)
        {
            GameObject obj = new GameObject("LightningIdle");
            obj.transform.SetParent(GameManager.instance.effects.transform);
            obj.transform.position = position + new Vector2(
                UnityEngine.Random.Range(-0.3f, 0.3f),
                UnityEngine.Random.Range(-0.2f, 0.2f)
            );
            float size = UnityEngine.Random.Range(0.6f, 1.2f);
            obj.transform.localScale = Vector3.one * size;

            SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
            sr.sprite = GetCircleSprite();
            sr.material = GetAdditiveMaterial();
            sr.sortingOrder = 1999;
            sr.color = lightningColors[UnityEngine.Random.Range(0, lightningColors.Length)];

            float angle = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;
            float speed = UnityEngine.Random.Range(1f, 3f);
            Vector2 vel = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * speed;

            BurstParticle burst = obj.AddComponent<BurstParticle>();
            burst.velocity = vel;
            burst.lifetime = UnityEngine.Random.Range(0.3f, 0.6f);
            burst.initialSize = size;
        }
    }

    public static void SpawnTrailEffect(Vector2 position)
    {
        // 8 to 13 particles, larger and a little faster than the idle cloud.
        int count = UnityEngine.Random.Range(8, 14);
        for (int i = 0; i < count; i++)
        {
            GameObject obj = new GameObject("LightningTrailMove");
            obj.transform.SetParent(GameManager.instance.effects.transform);
            obj.transform.position = position + new Vector2(
                UnityEngine.Random.Range(-0.25f, 0.25f),
                UnityEngine.Random.Range(-0.2f, 0.2f)
            );
            float size = UnityEngine.Random.Range(0.8f, 1.6f);
            obj.transform.localScale = Vector3.one * size;

            SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
            sr.sprite = GetCircleSprite();
            sr.material = GetAdditiveMaterial();
            sr.sortingOrder = 1999;
            sr.color = lightningColors[UnityEngine.Random.Range(0, lightningColors.Length)];

            float angle = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;
            float speed = UnityEngine.Random.Range(1.5f, 4f);
            Vector2 vel = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * speed;

            BurstParticle burst = obj.AddComponent<BurstParticle>();
            burst.velocity = vel;
            burst.lifetime = UnityEngine.Random.Range(0.35f, 0.65f);
            burst.initialSize = size;
        }
    }

    private static Sprite _cachedCircle;
    private static Sprite GetCircleSprite()
    {
        if (_cachedCircle != null) return _cachedCircle;

        // At 32 pixels per unit, a 16-pixel texture gives a circle 0.5 world units across at scale
        // 1.
        int size = 16;
        Texture2D tex = new Texture2D(size, size);
        tex.filterMode = FilterMode.Bilinear;
        float center = size / 2f;

        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                float dist = Vector2.Distance(new Vector2(x, y), new Vector2(center, center));
                float alpha = Mathf.Clamp01(1f - (dist / center));
                // Squaring softens the edge: a pixel 4 from the centre has 1 − 4/8 = 0.5, which
                // becomes 0.25; pixels 8 or more away get 0.
                alpha = alpha * alpha;
                tex.SetPixel(x, y, new Color(1, 1, 1, alpha));
            }
        }
        // Apply uploads the SetPixel changes; the sprite shows nothing drawn here until it runs.
        tex.Apply();

        _cachedCircle = Sprite.Create(tex, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f), 32);
        return _cachedCircle;
    }
}
