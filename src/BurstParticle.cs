using UnityEngine;

/// <summary>
/// Runs one effect particle: each frame it moves by velocity, shrinks from initialSize to nothing
/// and fades its sprite's alpha to 0 over the lifetime, keeping the object's starting proportions,
/// then destroys its object.
/// </summary>
public class BurstParticle : MonoBehaviour
{
    public Vector2 velocity;
    public float lifetime;
    public float initialSize;

    private float age;
    private Vector3 proportions;
    private SpriteRenderer sr;
    private float startAlpha;

    void Start()
    {
        // The scale per unit of size; a ground flash of size 1 scaled 2 by 0.4 stays 5:1.
        proportions = transform.localScale / initialSize;
        sr = GetComponent<SpriteRenderer>();
        if (sr != null) startAlpha = sr.color.a;
    }

    void Update()
    {
        age += Time.deltaTime;
        transform.position += (Vector3)(velocity * Time.deltaTime);

        // Fraction of life left, 1 at spawn falling to 0.
        float lifeT = Mathf.Clamp01(1f - age / lifetime);
        transform.localScale = proportions * (initialSize * lifeT);
        if (sr != null)
        {
            Color c = sr.color;
            c.a = startAlpha * lifeT;
            sr.color = c;
        }

        if (age >= lifetime) Destroy(gameObject);
    }
}
