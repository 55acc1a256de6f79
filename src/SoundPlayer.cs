/*
 * Plays a clip on a new AudioSource object that survives level loads, and returns the source.
 */
using UnityEngine;

public class SoundPlayer
{
    public static AudioSource playSound(AudioClip _clip, bool _loop = false, float volume = 1)
    {
        GameObject go = new GameObject(_clip.name);
        GameObject.DontDestroyOnLoad(go);
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = _clip;
        source.volume = volume;
        source.loop = _loop;
        source.Play();
        // The object is destroyed one second after the clip's length, even when looping.
        GameObject.Destroy(go, _clip.length + 1);
        return source;
    }
}
