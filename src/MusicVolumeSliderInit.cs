/*
 * Sets the attached UI slider to the current music volume once, at start.
 */
using UnityEngine;

public class MusicVolumeSliderInit : MonoBehaviour
{
    void Start()
    {
        GetComponent<UnityEngine.UI.Slider>().value = AudioManager.instance.musicSource.volume;
    }
}
