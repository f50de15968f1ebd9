/*
 * Wraps a reference AudioSource as a leaf of the audio volume tree and plays it through a 2D
 * player built on first use. That player gets a new AudioSource on the stored GameObject, copies
 * the reference source's settings and is registered with the AudioManager. Volume changes in the
 * tree push the absolute volume into the player and to OnVolumeUpdated subscribers. A stop of the
 * tree also stops every registered AudioSample.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioDataSample : AudioNode
{
    public delegate void OnVolumeUpdatedHandler(AudioDataSample audioDataSample, float volume);

    public event OnVolumeUpdatedHandler OnVolumeUpdated;

    private AudioSource _audioSourceRef;
    private GameObject _gameObject;
    private AudioSource _default2DAudioSource;
    private AudioSamplePlayer _default2DAudioSample;

    private string _sampleName = string.Empty;
    private string _path = string.Empty;
    private List<AudioSample> _registeredPlayer = new List<AudioSample>();

    /// <summary>
    /// The sample name comes from the reference clip. A missing clip logs an error, and a null
    /// reference source leaves the name empty without logging.
    /// </summary>
    public AudioDataSample(AudioSource audioSourceRef, GameObject gameObject, string path)
    {
        _audioSourceRef = audioSourceRef;
        _gameObject = gameObject;
        _path = path;
        if (_audioSourceRef != null)
        {
            if(_audioSourceRef.clip != null)
            {
                _sampleName = _audioSourceRef.clip.name;
            }
            else
            {
                _sampleName = string.Empty;
                Debug.LogError("Audio clip is null is the audiosource ref '"+_audioSourceRef.name+"'");
            }
        }
    }

    public AudioSource AudioSourceRef { get { return _audioSourceRef; } }
    public string Path { get { return _path; } set { _path = value; } }
    public string SampleName { get { return _sampleName; } }
    /// <summary>
    /// Joins path and sample name with a dot, so path "SFX.UI" and clip "Click" give
    /// "SFX.UI.Click". An empty path yields a leading dot.
    /// </summary>
    public string FullName { get { return _path + "." + _sampleName; } }
    public AudioSource Default2DAudioSource { get { return _default2DAudioSource; } }

    override public void TraverseDestroy()
    {
        base.TraverseDestroy();
        // Unregisters only a player that was actually built, and only while the manager still
        // reports itself valid.
        if (_default2DAudioSample != null && ManagerSingleton<AudioManager>.IsValid())
        {
            ManagerSingleton<AudioManager>.Instance.UnregisterAudioSample(_default2DAudioSample);
        }
    }

    override public void TraverseStop()
    {
        base.TraverseStop();
        if(_default2DAudioSample != null)
        {
            _default2DAudioSample.Stop();
        }
        
        foreach (AudioSample player in _registeredPlayer)
        {
            player.Stop();
        }
    }

    public void RegisterSamplePlayer(AudioSample player)
    {
        _registeredPlayer.Add(player);
    }

    public void UnregisterSamplePlayer(AudioSample player)
    {
        // Removes every occurrence, so a player registered twice is dropped in one call.
        _registeredPlayer.RemoveAll((AudioSample p) => { return p == player; });
    }

    public AudioSamplePlayer GetOrCreateDefault2DAudioSample()
    {
        // Built once. Later calls return the same player, so every public play method below shares
        // it.
        if(_default2DAudioSample == null)
        {
            _default2DAudioSource = _gameObject.AddComponent<AudioSource>();
            _default2DAudioSample = new AudioSamplePlayer(_default2DAudioSource, _audioSourceRef);
            ManagerSingleton<AudioManager>.Instance.RegisterAudioSample(_default2DAudioSample);
            // Needed because the new player starts at master volume 1 until the node's absolute
            // volume is applied.
            UpdateVolume();
        }
        return _default2DAudioSample;
    }

    override protected void TraverseUpdateVolume()
    {
        base.TraverseUpdateVolume();
        UpdateVolume();       
    }

    public void UpdateVolume()
    {
        if(_default2DAudioSample != null)
        {
            _default2DAudioSample.Volume = _absoluteVolume;
        }

        if (OnVolumeUpdated != null)
        {
            OnVolumeUpdated(this, _absoluteVolume);
        }
    }

    override public void Play()
    {
        GetOrCreateDefault2DAudioSample().Play();
    }
    override public void Play(float delay)
    {
        GetOrCreateDefault2DAudioSample().Play(delay);
    }
    override public void PlayOneShot(float volume = 1f)
    {
        GetOrCreateDefault2DAudioSample().PlayOneShot(volume);
    }
    override public void FadeIn(float delay, float time)
    {
        GetOrCreateDefault2DAudioSample().FadeIn(delay, time);
    }
    override public void FadeOut(float time)
    {
        GetOrCreateDefault2DAudioSample().FadeOut(time);
    }
    override public void Stop()
    {
        GetOrCreateDefault2DAudioSample().Stop();
    }
    /// <summary>
    /// Reports false without building the player, unlike Stop and the play methods.
    /// </summary>
    override public bool IsPlaying()
    {
        if (_default2DAudioSample == null) return false;
        return _default2DAudioSample.IsPlaying();
    }
}
