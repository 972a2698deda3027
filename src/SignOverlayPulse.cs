/*
 * Pulses the object's scale between 0.95 and 1.05 times its starting scale along a sine wave, one
 * cycle every π seconds.
 */
using UnityEngine;

public class SignOverlayPulse : MonoBehaviour
{
    private float speed = 2f;
    private float amount = 0.05f; // scale variation amount

    private Vector3 baseScale;

    void Start()
    {
        // Captured once; any scale set from elsewhere later is overwritten every frame.
        baseScale = transform.localScale;
    }

    void Update()
    {
        float scaleMultiplier = 1f + Mathf.Sin(Time.time * speed) * amount;
        transform.localScale = baseScale * scaleMultiplier;
    }
}
