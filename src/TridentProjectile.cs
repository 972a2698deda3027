/*
 * Flies item 499's sprite from origin to target at 12 units per second while spinning. On arrival
 * it spawns three deepsea idle particles at the target and destroys itself. Spawn must set _target
 * and _sr on the new component.
 */
using UnityEngine;

public class TridentProjectile : MonoBehaviour
{
    private Vector2 _target;
    private float _speed = 12f;
    private SpriteRenderer _sr;
    private bool _arrived = false;

    public static void Spawn(Vector2 origin, Vector2 target)
    {
        var go = new GameObject("TridentProjectile");
        go.transform.position = origin;

        var sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = GameManager.instance.items[499].texture;
        sr.sortingOrder = 2002;
        go.transform.localScale = Vector3.one * 1.6f;

        // Rotate to point at target
        Vector2 dir = (target - origin).normalized;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // The angle is measured from the +x axis, then 45° is taken off. For example, a target
        // straight above gives 90°, so the rotation is 45°.
        go.transform.rotation = Quaternion.Euler(0f, 0f, angle - 45f);

        var proj = go.AddComponent<TridentProjectile>();
        proj._target = target;
        proj._sr = sr;
    }

    void Update()
    {
        if (_arrived) return;

        // Move toward target
        transform.position = Vector2.MoveTowards(transform.position, _target, _speed * Time.deltaTime);

        // Gentle spin while flying
        transform.Rotate(0f, 0f, 600f * Time.deltaTime);

        // Arrival check
        if (Vector2.Distance(transform.position, _target) < 0.1f)
        {
            _arrived = true;
            SpawnSplash();
            Destroy(gameObject);
        }
    }

    void SpawnSplash()
    {
        // Spawn a few idle-style deepsea particles at impact point
        for (int i = 0; i < 3; i++)
            DeepseaParticleSystem.SpawnIdle(_target);
    }
}
