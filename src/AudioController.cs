using UnityEngine;

/// <summary>
/// Sets its AudioSource to the music or the sound volume of the user's settings.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioController : MonoBehaviour
{
    public bool music;

    void Start () {
        updateSound();
    }

    public void updateSound () {
        GetComponent<AudioSource>().volume = (music ? Userdata.current.volume_music : Userdata.current.volume_sound) / 100f;
    }
}
