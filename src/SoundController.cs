/*
 * PlaySound plays the first clip in the static instance's list with that name, once, on the
 * AudioSource. An unknown name plays nothing.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour
{
    public static SoundController instance;
    public List<AudioClip> clips = new List<AudioClip>();

    void Awake()
    {
        instance = this;
    }

    public static void PlaySound(string name)
    {
        AudioClip clip = instance.clips.Find(c => c.name == name);
        if (clip != null)
        {
            instance.GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }
}
