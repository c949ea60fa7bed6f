/*
 * Click plays the click clip through the static instance, which Awake sets, so Awake must run
 * before any Click.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public static AudioController instance;

    public AudioSource audioSource;
    public AudioClip clipClick;

    void Awake()
    {
        instance = this;
    }

    public static void Click()
    {
        instance.audioSource.PlayOneShot(instance.clipClick);
    }
}
