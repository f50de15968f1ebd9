using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the volume tree and updates the registered players every frame. The tree is built from
/// this object's children when it wakes: each child GameObject is a group named after it ("Music",
/// "SFX", then "SFX.UI"...), and each AudioSource on it is a sample of that group named after its
/// clip ("Music.Menu.MU_MonsU_MainMenu"). The root carries the ad, pause and web view factors,
/// "Music" the music volume and "SFX" the sound volume times the pause menu's.
/// </summary>
public class AudioManager : ManagerSingleton<AudioManager>
{
    private const float kMusicFadeTime = 1f;

    private AudioDataGroup _root = new AudioDataGroup();
    private AudioDataGroup _music;
    private AudioDataGroup _sfx;
    private AudioNode _currentMusic;
    private List<AudioSamplePlayer> _players = new List<AudioSamplePlayer>();

    private float _musicVolume = 1f;
    private float _sfxVolume = 1f;
    private float _sfxVolumeForPause = 1f;
    private float _volumeFactorForAd = 1f;
    private float _volumeFactorForPause = 1f;
    private bool _isPaused;

    public float MusicVolume { get { return _musicVolume; } set { _musicVolume = value; UpdateVolumes(); } }
    public float SFXVolume { get { return _sfxVolume; } set { _sfxVolume = value; UpdateVolumes(); } }
    public float SFXVolumeForPause { get { return _sfxVolumeForPause; } set { _sfxVolumeForPause = value; UpdateVolumes(); } }
    public bool IsPaused { get { return _isPaused; } }

    protected override void Init()
    {
        DontDestroyOnLoad(gameObject);
        AddChildren(_root, transform, string.Empty);
        _music = GetGroup(_root, "Music");
        _sfx = GetGroup(_root, "SFX");
        UpdateVolumes();
    }

    private void AddChildren(AudioNode node, Transform parent, string path)
    {
        foreach (Transform child in parent)
        {
            string childPath = path.Length == 0 ? child.name : path + "." + child.name;
            AudioDataGroup group = GetGroup(node, child.name);
            foreach (AudioSource source in child.GetComponents<AudioSource>())
            {
                AudioDataSample sample = new AudioDataSample(source, child.gameObject, childPath);
                sample.Parent = group;
                group.Childs.Add(sample.SampleName, sample);
            }
            AddChildren(group, child, childPath);
        }
    }

    private AudioDataGroup GetGroup(AudioNode parent, string name)
    {
        AudioNode node;
        if (!parent.Childs.TryGetValue(name, out node))
        {
            node = new AudioDataGroup();
            node.Parent = parent;
            parent.Childs.Add(name, node);
        }
        return (AudioDataGroup)node;
    }

    private void UpdateVolumes()
    {
        _root.Volume = (_isPaused ? 0f : 1f) * _volumeFactorForAd * _volumeFactorForPause;
        _music.Volume = _musicVolume;
        _sfx.Volume = _sfxVolume * _sfxVolumeForPause;
    }

    void Update()
    {
        for (int i = 0; i < _players.Count; i++)
        {
            _players[i].Update();
        }
    }

    /// <summary>
    /// The group or sample at the dotted path, or null when there is none.
    /// </summary>
    public AudioNode GetAudioNode(string path)
    {
        AudioNode node = _root;
        foreach (string name in path.Split('.'))
        {
            if (!node.Childs.TryGetValue(name, out node))
            {
                return null;
            }
        }
        return node;
    }

    /// <summary>
    /// The default player of the sample at the path, e.g. "SFX.UI.GameManager.TimerTick.FX_UI_Timer_01",
    /// or null when there is no such sample.
    /// </summary>
    public AudioSamplePlayer GetAudioSample(string path)
    {
        AudioDataSample sample = GetAudioNode(path) as AudioDataSample;
        return sample == null ? null : sample.GetOrCreateDefault2DAudioSample();
    }

    public void RegisterAudioSample(AudioSamplePlayer sample)
    {
        _players.Add(sample);
    }

    public void UnregisterAudioSample(AudioSamplePlayer sample)
    {
        _players.Remove(sample);
    }

    /// <summary>
    /// Copies the playing settings of a reference source, and its clip when copyClip.
    /// </summary>
    public static void CopyAudioSourcesConfigs(AudioSource source, AudioSource destination, bool copyClip)
    {
        if (source == null || destination == null)
        {
            return;
        }
        if (copyClip)
        {
            destination.clip = source.clip;
        }
        destination.loop = source.loop;
        destination.pitch = source.pitch;
        destination.mute = source.mute;
    }

    /// <summary>
    /// Stops the music playing before when stopCurrentMusic. The same music already playing goes
    /// on, fading back in if it was fading out, unless restart.
    /// </summary>
    public void PlayMusic(string path, bool stopCurrentMusic, bool restart)
    {
        AudioNode music = GetAudioNode(path);
        if (stopCurrentMusic && _currentMusic != null && _currentMusic != music)
        {
            _currentMusic.Stop();
        }
        _currentMusic = music;
        if (restart || !music.IsPlaying())
        {
            music.Play();
        }
        else
        {
            music.FadeIn(0f, kMusicFadeTime);
        }
    }

    public void FadeMusic(bool fadeOut)
    {
        if (fadeOut)
        {
            _music.FadeOut(kMusicFadeTime);
        }
        else if (_currentMusic != null)
        {
            _currentMusic.FadeIn(0f, kMusicFadeTime);
        }
    }

    public void StopAllMusic()
    {
        _music.Stop();
    }

    public void StopAllSounds()
    {
        _sfx.Stop();
    }

    /// <summary>
    /// Silences every sound while paused (the web view); the sounds go on underneath.
    /// </summary>
    public void PauseAudioManager(bool pause)
    {
        _isPaused = pause;
        UpdateVolumes();
    }

    public void SetVolumeFactorForAd(float factor)
    {
        _volumeFactorForAd = factor;
        UpdateVolumes();
    }

    public void SetVolumeFactorForPause(float factor)
    {
        _volumeFactorForPause = factor;
        UpdateVolumes();
    }
}
