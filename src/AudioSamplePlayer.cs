/*
 * Plays one AudioSource, with settings copied from a reference source. Its output level is master
 * volume times fade volume times the reference source's volume. Play and Stop act at once, while
 * FadeIn and FadeOut only set a target and a rate. The owner must call Update every frame to count
 * down the delay, start delayed fade-ins and move the fade level. Stop remembers the playback
 * position for FadeInFromLastPoint.
 */
using UnityEngine;

public class AudioSamplePlayer
{
    private float _masterVolume;
    private float _fadeVolume;
    private float _wantedFadeVolume;
    private float _wantedFadeVolumeInDelay;
    private float _speed;
    private AudioSource _sourceRef;
    private AudioSource _source;
    private bool _wantingDelayToPlay;
    private float _lastTotalTime;
    private float _lastPoint;

    public AudioSamplePlayer(AudioSource audioSource, AudioSource audioSourceRef)
    {
        Init(audioSource, audioSourceRef);
    }


    public AudioSource Source { get { return _source; } }
    public float Volume 
    { 
        get 
        {
            return _masterVolume;
        }
        set
        {
            _masterVolume = value;
            UpdateVolume();
        }
    }

    public void Init(AudioSource audioSource, AudioSource audioSourceRef)
    {
        // Stops the previously held source before switching. On first construction no source is
        // set yet, so the call does nothing.
        Stop();
        _sourceRef = audioSourceRef;
        _source = audioSource;
        _masterVolume = 1f;
        _fadeVolume = 1f;
        _wantedFadeVolume = 1f;
        _lastTotalTime = Time.realtimeSinceStartup;

        AudioManager.CopyAudioSourcesConfigs(audioSourceRef, _source, true);
        if (_source != null)
        {
            // Stays silent until a play call or a volume update sets the combined level.
            _source.volume = 0f;
        }
    }

    public void Play()
    {
        Play(0f);
    }

    public void Play(float delay)
    {
        if (_source == null) return;

        _wantingDelayToPlay = false;
        _wantedFadeVolume = 1f;
        // The delay countdown keeps Update from touching the fade until the PlayDelayed start.
        // Because the fade is already at its target, Update changes nothing.
        _wantedFadeVolumeInDelay = delay;

        //Fade Volume might take another volume if the FadeIn was called
        _fadeVolume = 1f;
        //start playing
        _source.time = 0f;
        _source.PlayDelayed(delay);
        UpdateVolume();
    }

    public void PlayOneShot(float volume = 1f)
    {
        if (_source == null) return;
            
        _source.volume = _masterVolume * volume;
        _source.PlayOneShot(_source.clip, volume);
        UpdateVolume();
    }

    // FadeIn from last point Stoped
    public void FadeInFromLastPoint(float delay, float time)
    {
        if (_source == null) return;

        _source.time = _lastPoint;
        FadeIn(delay, time);
    }

    public void FadeIn(float delay, float time)
    {
        if (_source == null) return;

        //check if the sample is currently played
        if (!IsPlaying()) 
        {
            //not currently played, starting from 0;
            _fadeVolume = 0f;
        } 
        // A source that was already playing keeps its current fade level as the starting point.
        _wantedFadeVolume = 1f;
        _wantedFadeVolumeInDelay = delay;
        _wantingDelayToPlay = true;
        // Rate per second from the current level. Fading 0 to 1 over 2 seconds gives 0.5, so a 0.1
        // second frame adds 0.05.
        _speed = (_wantedFadeVolume - _fadeVolume) / time;
    }

    public void Stop()
    {
        if (_source == null) return;
        _wantedFadeVolume = 0f;
        _wantedFadeVolumeInDelay = 0f;
        _wantingDelayToPlay = false;
        _lastPoint = _source.time;
        _fadeVolume = _wantedFadeVolume;
        _source.Stop();
        UpdateVolume();
    }

    public void FadeOut(float time)
    {
        if (_source == null) return;
        _wantedFadeVolume = 0f;
        _wantedFadeVolumeInDelay = 0f;
        _wantingDelayToPlay = false;
        _speed = (_wantedFadeVolume - _fadeVolume) / time;
    }

    public bool IsPlaying()
    {
        return Source != null && Source.isPlaying;
    }

    public void Update()
    {
        //update fading
        if (_source == null) return;

        // Uses real elapsed time while the game is paused with time scale 0, so fades still
        // progress.
        float lastDeltaTime = Time.timeScale == 0 ? Time.realtimeSinceStartup - _lastTotalTime : Time.deltaTime;
        _wantedFadeVolumeInDelay -= lastDeltaTime;
        if (_wantedFadeVolumeInDelay < 0 && _fadeVolume != _wantedFadeVolume)
        {

            //start playing if not already playing
            if (_wantingDelayToPlay && !_source.isPlaying)
            {
                _source.Play();
            }

            float dif = _speed * lastDeltaTime;
            // Snaps to the target instead of overshooting when the step is at least the remaining
            // distance.
            if (Mathf.Abs(dif) >= Mathf.Abs(_wantedFadeVolume - _fadeVolume))
            {
                _fadeVolume = _wantedFadeVolume;
            }
            else
            {
                _fadeVolume += dif;
            }

            if (_fadeVolume <= 0f && _source.isPlaying)
            {
                _source.Stop();
            }

            UpdateVolume();
        }

        _lastTotalTime = Time.realtimeSinceStartup;

        if (_source.isPlaying)
        {
            _lastPoint = _source.time;
        }
    }

    private void UpdateVolume()
    {            
        // For example, master 0.5, fade 0.8 and reference 0.5 give 0.2.
        _source.volume = _masterVolume * _fadeVolume * _sourceRef.volume;     
    }
}
