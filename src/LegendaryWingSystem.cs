/*
 * Runs short-lived sprite blooms that fly out from a point, spin, sink slowly, fade and shrink.
 * The static SpawnIdle and SpawnTrail calls lazily create one shared component under the game's
 * effects object. They then pass speed and size ranges to SpawnBloom, which reuses an inactive
 * entry from the bloom list or adds a new one. Each frame, Update advances every active bloom and
 * deactivates it when its lifetime runs out, which returns it to the pool. The bloom sprite is
 * cached statically after its first successful load.
 */
using System.Collections.Generic;
using UnityEngine;

public class LegendaryWingSystem : MonoBehaviour
{
    private static LegendaryWingSystem _instance;
    private static Sprite _bloomSprite;
    /// <summary>
    /// Entries are reused when inactive and never removed, so the list grows to the peak number of
    /// blooms alive at once.
    /// </summary>
    private List<Bloom> blooms = new List<Bloom>();

    private class Bloom
    {
        public GameObject obj;
        public SpriteRenderer sr;
        public Vector2 velocity;
        public float rotationSpeed;
        public float lifetime;
        public float maxLifetime;
        public float size;
        public bool active;
    }

    private static LegendaryWingSystem GetOrCreate()
    {
        if (_instance != null) return _instance;
        GameObject sysObj = new GameObject("LegendaryWingSystem");
        sysObj.transform.SetParent(GameManager.instance.effects.transform);
        _instance = sysObj.AddComponent<LegendaryWingSystem>();
        return _instance;
    }

    private static Sprite GetBloomSprite()
    {
        // If the texture fails to load, the field stays null and the load is retried on every
        // call.
        if (_bloomSprite != null) return _bloomSprite;
        Texture2D tex = Resources.Load<Texture2D>("Images/Textures/bloom");
        if (tex != null)
        {
            _bloomSprite = Sprite.Create(
                tex,
                new Rect(0, 0, tex.width, tex.height),
                new Vector2(0.5f, 0.5f),
                32
            );
        }
        return _bloomSprite;
    }

    public static void SpawnIdle(Vector2 position)
    {
        LegendaryWingSystem sys = GetOrCreate();
        sys.SpawnBloom(position, 0.8f, 1.6f, 0.8f, 1.4f);
    }

    public static void SpawnTrail(Vector2 position)
    {
        LegendaryWingSystem sys = GetOrCreate();
        // The integer Range excludes its upper bound, so this spawns 2 or 3 blooms.
        int count = UnityEngine.Random.Range(2, 4);
        for (int i = 0; i < count; i++)
        {
            sys.SpawnBloom(position, 1f, 2.2f, 0.9f, 1.6f);
        }
    }

    private void SpawnBloom(Vector2 position, float minSpeed, float maxSpeed, float minSize, float maxSize)
    {
        Bloom bloom = GetPooledBloom();
        bloom.sr.sprite = GetBloomSprite();
        bloom.sr.sortingOrder = 1998;
        bloom.sr.color = new Color(1f, 1f, 1f, 1f);

        float angle = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;
        float speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
        bloom.velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * speed;
        bloom.rotationSpeed = UnityEngine.Random.Range(-120f, 120f);
        bloom.size = UnityEngine.Random.Range(minSize, maxSize);

        bloom.obj.transform.position = position + new Vector2(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.3f, 0.3f));
        bloom.obj.transform.localScale = Vector3.one * bloom.size;
        bloom.obj.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));

        bloom.lifetime = UnityEngine.Random.Range(1.2f, 2.2f);
        bloom.maxLifetime = bloom.lifetime;
        bloom.active = true;
        bloom.obj.SetActive(true);
    }

    private Bloom GetPooledBloom()
    {
        foreach (Bloom b in blooms)
        {
            if (!b.active) return b;
        }

        GameObject obj = new GameObject("Bloom");
        obj.transform.SetParent(GameManager.instance.effects.transform);
        SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
        Bloom newBloom = new Bloom { obj = obj, sr = sr };
        blooms.Add(newBloom);
        return newBloom;
    }

    private void Update()
    {
        for (int i = 0; i < blooms.Count; i++)
        {
            Bloom bloom = blooms[i];
            if (!bloom.active) continue;

            bloom.obj.transform.position += (Vector3)(bloom.velocity * Time.deltaTime);
            // Damping is applied per frame, not per second: at 60 fps speed falls to about 16%
            // after one second (0.97^60).
            bloom.velocity *= 0.97f;
            bloom.velocity.y -= 0.3f * Time.deltaTime;

            bloom.obj.transform.Rotate(0, 0, bloom.rotationSpeed * Time.deltaTime);

            float lifeT = bloom.lifetime / bloom.maxLifetime;
            Color c = bloom.sr.color;
            // The 1.3 factor keeps a bloom fully opaque until lifeT drops below about 0.77; at
            // lifeT 0.5, alpha is 0.65.
            c.a = Mathf.Clamp01(lifeT * 1.3f);
            bloom.sr.color = c;

            // A ±5% pulse whose phase is offset by list index, so the blooms do not throb in step.
            float pulse = 1f + Mathf.Sin(Time.time * 3f + i) * 0.05f;
            bloom.obj.transform.localScale = Vector3.one * (bloom.size * lifeT * pulse);

            // The decrement comes after drawing, and spent blooms are skipped, so lifeT is always
            // positive when used.
            bloom.lifetime -= Time.deltaTime;
            if (bloom.lifetime <= 0f)
            {
                bloom.active = false;
                bloom.obj.SetActive(false);
            }
        }
    }

    private void OnDestroy()
    {
        // Clearing the reference lets GetOrCreate build a new system if this object is destroyed,
        // including when its parent effects object is destroyed.
        _instance = null;
    }
}
