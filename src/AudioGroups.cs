/*
 * Holds inspector-assigned references to an audio mixer and its music and sounds groups.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioGroups : MonoBehaviour
{
    public AudioMixer mixer;
    public AudioMixerGroup musicGroup;
    public AudioMixerGroup soundsGroup;
}
