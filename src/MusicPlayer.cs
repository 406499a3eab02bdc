using UnityEngine;

/// <summary>
/// The background music: the AudioSource on this object ("MusicPlayer"), switched on and off by
/// the volume settings.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
    // true plays the music, false stops it.
    public void Action(bool isPlay)
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        if (isPlay)
        {
            // Music that plays already does not start again.
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }
        else
        {
            audioSource.Stop();
        }
    }
}
