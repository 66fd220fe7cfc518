/*
 * Plays each sound on an idle AudioSource of this object, adding a source only when all are busy,
 * so overlapping sounds never cut each other off.
 */
using UnityEngine;

/// <summary>
/// Plays sounds, each on a free AudioSource of its own object.
/// </summary>
public class AudioManager : GeneralWnd<AudioManager>
{
    public void PlaySound(string path)
    {
        PlaySound(GameMainObj.Load<AudioClip>(path), 0);
    }

    public void PlaySound(AudioClip clip, float delay)
    {
        AudioSource source = null;
        foreach (AudioSource s in GetComponents<AudioSource>())
        {
            if (!s.isPlaying)
            {
                source = s;
                break;
            }
        }
        // When every source is playing, or there is none yet, a new one is added; it stays on the
        // object and is reused by later calls.
        if (source == null)
            source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.PlayDelayed(delay);
    }
}
