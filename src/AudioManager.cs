using UnityEngine;

/// <summary>
/// Holds the game's audio sources.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    // Plays the music; its volume is the music volume.
    public AudioSource musicSource;

    void Awake()
    {
        if (instance == null) instance = this;
    }
}
