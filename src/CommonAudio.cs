/*
 * Exposes the au AudioSource to other scripts through get_audio.
 */
using UnityEngine;

public class CommonAudio : MonoBehaviour
{
    public AudioSource au;

    public AudioSource get_audio()
    {
        return au;
    }
}
