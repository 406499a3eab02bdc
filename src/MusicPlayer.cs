using UnityEngine;

/// <summary>
/// Фоновая музыка: AudioSource на этом же объекте ("MusicPlayer"), включается и
/// выключается из настроек звука.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
    // true - играть музыку, false - остановить
    public void Action(bool isPlay)
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        if (isPlay)
        {
            // Уже играющая музыка не начинается заново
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
