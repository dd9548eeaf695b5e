// Stand-in for the SoundTrack audio helper: one playing clip on its own GameObject, timed by the frames; no sound is made.
using UnityEngine;
using UnityEngine.Audio;

public class SoundTrack : MonoBehaviour
{
    public AudioSource AudioSrc;

    private float _volume = 1f;
    private float _pitch = 1f;
    private float _playingTime;
    private float _delayLeft;
    private bool _finished;

    public event DestroySound destroy_action;
    public event ProcessingSound processing;

    public float volume
    {
        get { return _volume; }
        set
        {
            _volume = value;
            if (AudioSrc != null)
            {
                AudioSrc.volume = value;
            }
        }
    }

    public float playing_time
    {
        get { return _playingTime; }
    }

    public float length
    {
        get
        {
            if (AudioSrc == null || AudioSrc.clip == null)
            {
                return 0f;
            }
            return AudioSrc.clip.length;
        }
    }

    public static SoundTrack PlaySound(AudioClip clip, float volume, float pitch, float startTime, float delay, AudioMixerGroup group)
    {
        GameObject owner = new GameObject("SoundTrack " + (clip != null ? clip.name : "none"));
        AudioSource source = owner.AddComponent<AudioSource>();
        source.clip = clip;
        source.outputAudioMixerGroup = group;
        SoundTrack track = owner.AddComponent<SoundTrack>();
        track.AudioSrc = source;
        track.volume = volume;
        track._pitch = pitch;
        track._playingTime = startTime;
        track._delayLeft = delay;
        source.time = startTime;
        source.Play();
        return track;
    }

    public void DestroyTrack()
    {
        Finish(false, 0f);
    }

    private void Update()
    {
        if (_finished)
        {
            return;
        }
        if (_delayLeft > 0f)
        {
            _delayLeft -= Time.deltaTime;
            return;
        }
        _playingTime += Time.deltaTime * _pitch;
        ProcessingSound onProcessing = processing;
        if (onProcessing != null)
        {
            onProcessing(this);
        }
        float clipLength = length;
        // A clip of unknown (zero) length plays until it is destroyed.
        if (!_finished && clipLength > 0f && _playingTime >= clipLength)
        {
            Finish(true, _playingTime - clipLength);
        }
    }

    private void Finish(bool atEndOfSound, float timeOffset)
    {
        if (_finished)
        {
            return;
        }
        _finished = true;
        if (AudioSrc != null)
        {
            AudioSrc.Stop();
        }
        DestroySound onDestroy = destroy_action;
        if (onDestroy != null)
        {
            onDestroy(this, atEndOfSound, timeOffset);
        }
        Destroy(gameObject);
    }
}
