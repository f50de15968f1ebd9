/*
 * Plays whatever the AudioManager tree holds at the dotted Path, using its own AudioSource added
 * on first use. Each play or stop call re-resolves the path only when it has changed. A group node
 * yields a random sample on every call, while a single sample is kept. The chosen sample's
 * reference settings are copied into a private AudioSamplePlayer. That player's volume follows the
 * sample's absolute volume through OnVolumeUpdated, and its fades advance in Update.
 */
using UnityEngine;

public class AudioSample : MonoBehaviour, IPlayableAudio
{
    //In the editor, enter a dotted path in the audio tree, e.g. "SFX.UI.Tally.StarPop"
    public string Path = string.Empty;

    private AudioNode _audioNode;
    private AudioDataSample _currentAudioDataSample;
    private bool _isGroup = false;

    private AudioSource _audioSource;
    private AudioSamplePlayer _audioSample;
    private string _lastPath = string.Empty;

    public AudioSource Source { get { return _audioSource; } }

    public float Volume
    {
        // Reads and writes the player's master volume, which the next volume update from the data
        // sample overwrites.
        get { return _audioSample != null ? _audioSample.Volume : 0f; }
        set
        {
            if(_audioSample != null)
            {
                _audioSample.Volume = value;
            }
        }
    }

    protected AudioDataSample CurrentAudioDataSample
    {
        get { return _currentAudioDataSample; }
        set
        {
            // Reassigning the same sample is a no-op, so repeated plays of a fixed sample keep the
            // current player and its playback.
            if(_currentAudioDataSample != value)
            {
                if (_currentAudioDataSample != null)
                {
                    _currentAudioDataSample.OnVolumeUpdated -= OnAudioDataSampleVolumeUpdated;
                }

                _currentAudioDataSample = value;

                if (_audioSample == null)
                {
                    _audioSample = new AudioSamplePlayer(_audioSource, _currentAudioDataSample.AudioSourceRef);
                }
                else
                {
                    if (_currentAudioDataSample != null)
                    {
                        // Init stops the previous playback, so a group that switches to another
                        // random sample cuts the earlier one off.
                        _audioSample.Init(_audioSource, _currentAudioDataSample.AudioSourceRef);
                    }
                    else
                    {
                        // Clearing the sample stops and drops the player; the next assignment
                        // builds a fresh one.
                        _audioSample.Stop();
                        _audioSample = null;
                    }
                }

                if(_audioSample != null)
                {
                    _audioSample.Volume = _currentAudioDataSample.AbsoluteVolume;
                }


                if (_currentAudioDataSample != null)
                {
                    // Subscribed last, after the old sample was unsubscribed above, so only one
                    // sample drives this player's volume.
                    _currentAudioDataSample.OnVolumeUpdated += OnAudioDataSampleVolumeUpdated;
                }                
            }

        }
    }

    void OnAudioDataSampleVolumeUpdated(AudioDataSample audioDataSample, float volume)
    {
        UpdateVolume();
    }

    void OnDestroy()
    {
        // Unsubscribes from the data sample and stops the player before the component goes away.
        CurrentAudioDataSample = null;
    }

    // The player's fades and delayed start advance only when its owner updates it.
    void Update()
    {
        if (_audioSample != null)
        {
            _audioSample.Update();
        }
    }

    public void UpdateVolume()
    {
        if(_audioSample != null)
        {
            _audioSample.Volume = _currentAudioDataSample.AbsoluteVolume;
        }
    }

    private void UpdateValues()
    {
        if (_audioSource == null)
        {
            _audioSource = gameObject.AddComponent<AudioSource>();
        }

        //check is the path changed
        if (_lastPath != Path)
        {
            _lastPath = Path;

            //update a audio node to know which sample to play (or the group of audiosample to play a random one)
            _audioNode = ManagerSingleton<AudioManager>.Instance.GetAudioNode(Path);
            // Any node that is not a group is cast to a data sample, and a node of another kind
            // casts to null.
            _isGroup = _audioNode is AudioDataGroup;
            if (!_isGroup)
            {
                CurrentAudioDataSample = _audioNode as AudioDataSample;
            }
        }

        if(_audioNode == null)
        {
            return;
        }

        if (_isGroup)
        {
            // Runs on every call for a group, so each play may pick a different sample.
            CurrentAudioDataSample = (_audioNode as AudioDataGroup).GetRandomSample();
        }
    }

    public void Play()
    {
        UpdateValues();
        if (_audioSample != null)
        {
            _audioSample.Play();
        }
    }

    public void Play(float delay)
    {
        UpdateValues();
        if (_audioSample != null)
        {
            _audioSample.Play(delay);
        }
    }

    public void PlayOneShot(float volume = 1f)
    {
        UpdateValues();
        if (_audioSample != null)
        {
            _audioSample.PlayOneShot(volume);
        }
    }

    public void FadeIn(float delay, float time)
    {
        UpdateValues();
        if (_audioSample != null)
        {
            _audioSample.FadeIn(delay, time);
        }
    }

    public void FadeOut(float time)
    {
        // Uses the player already built and does not resolve the path first.
        if (_audioSample != null)
        {
            _audioSample.FadeOut(time);
        }
    }

    public void Stop()
    {
        UpdateValues();
        if (_audioSample != null)
        {
            _audioSample.Stop();
        }
    }

    public bool IsPlaying()
    {
        if (_audioSample == null) return false;
        return _audioSample.IsPlaying();
    }
}
