/*
 * Plays the crash sound, or the sound at a SoundState's index. A state past the array's end or an
 * empty slot plays nothing, because Play skips missing sources.
 */
using UnityEngine;

public class SoundManager : SingeltonBase<SoundManager>
{
    public AudioSource carCrashSound;
    /// <summary>
    /// One sound for each GameManager.SoundState, in its order.
    /// </summary>
    public AudioSource[] stateSounds = new AudioSource[0];

    public void CarCrash()
    {
        Play(carCrashSound);
    }

    public void PlaySound(GameManager.SoundState sound)
    {
        if ((int)sound < stateSounds.Length)
        {
            Play(stateSounds[(int)sound]);
        }
    }

    void Play(AudioSource source)
    {
        if (source)
        {
            source.Play();
        }
    }
}
