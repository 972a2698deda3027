using UnityEngine;

/// <summary>
/// Spawns the wing particle effect under playerRoot when the local player's clothes slot 4 is
/// non-zero.
/// </summary>
public class WingsParticleHandler : MonoBehaviour
{
    public Transform playerRoot; // drag your Player prefab root here in inspector

    private GameObject wingsParticleInstance;

    void Start()
    {
        UpdateWings();
    }

    /// <summary>
    /// Destroys any previous instance first, so repeated calls leave at most one particle object.
    /// </summary>
    public void UpdateWings()
    {
        // Remove existing wings particle if present
        if (wingsParticleInstance != null)
        {
            Destroy(wingsParticleInstance);
            wingsParticleInstance = null;
        }

        // Check if player has wings in accessories (index 4)
        if (GameManager.players.ContainsKey(Client.instance.myId) &&
            GameManager.players[Client.instance.myId].clothes[4] != 0)
        {
            // If the prefab is missing from Resources, nothing is spawned.
            GameObject wingsPrefab = Resources.Load<GameObject>("Particles/WingsParticles");

            if (wingsPrefab != null)
            {
                wingsParticleInstance = Instantiate(wingsPrefab, playerRoot);
                wingsParticleInstance.transform.localPosition = new Vector3(0, 0.5f, 0);
            }
        }
    }
}
