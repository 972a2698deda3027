using UnityEngine;

/// <summary>
/// Deep-sea particles: soft circles in sea colours, parented under the effects object, each run
/// by a BurstParticle. TridentProjectile's splash spawns them.
/// </summary>
public static class DeepseaParticleSystem
{
    private static readonly Color[] seaColors = new Color[]
    {
        new Color(0f, 0.35f, 0.7f),
        new Color(0f, 0.6f, 0.9f),
        new Color(0.2f, 0.85f, 0.8f),
        new Color(0.6f, 0.9f, 1f),
    };

    private static Sprite _cachedCircle;

    public static void SpawnIdle(Vector2 position)
    {
        // Gives 3 to 5 particles, as the upper bound is exclusive.
        int count = Random.Range(3, 6);
        for (int i = 0; i < count; i++)
        {
            GameObject obj = new GameObject("DeepseaIdle");
            obj.transform.SetParent(GameManager.instance.effects.transform);
            obj.transform.position = position + new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(-0.2f, 0.2f));
            float size = Random.Range(0.6f, 1.2f);
            obj.transform.localScale = Vector3.one * size;

            SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
            sr.sprite = GetCircleSprite();
            sr.sortingOrder = 1999;
            sr.color = seaColors[Random.Range(0, seaColors.Length)];

            float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
            BurstParticle burst = obj.AddComponent<BurstParticle>();
            burst.velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * Random.Range(1f, 3f);
            burst.lifetime = Random.Range(0.3f, 0.6f);
            burst.initialSize = size;
        }
    }

    /// <summary>
    /// A 16 by 16 soft dot, built once: alpha falls from 1 at the centre to 0 at the edge.
    /// </summary>
    private static Sprite GetCircleSprite()
    {
        if (_cachedCircle != null) return _cachedCircle;
        int size = 16;
        Texture2D tex = new Texture2D(size, size);
        float center = size / 2f;
        for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++)
            {
                float alpha = Mathf.Clamp01(1f - Vector2.Distance(new Vector2(x, y), new Vector2(center, center)) / center);
                tex.SetPixel(x, y, new Color(1f, 1f, 1f, alpha * alpha));
            }
        tex.Apply();
        _cachedCircle = Sprite.Create(tex, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f), 32f);
        return _cachedCircle;
    }
}
