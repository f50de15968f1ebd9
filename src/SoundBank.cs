/*
 * SoundBank maps each designer-configured sound group name to both its clips and a per-group
 * AudioSample component, then plays, loops or stops sounds by that name. Awake builds both
 * dictionaries from the serialized groups and then caches the required AudioSource. Play, PlayLoop
 * and Stop work only after Awake or an explicit CreateDictionary call has filled the lookup.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof (AudioSource))]
public class SoundBank : MonoBehaviour
{
    #region Data Structures
    [System.Serializable]
    public class SoundGroup
    {
        //Designer Accessable variables;
        public string _name;
        public AudioClip[] _sounds;
        public string _path;
    }
    #endregion
    
    #region Member variables

    [SerializeField]
    private SoundGroup[] _soundGroups;

    private Dictionary<string, AudioSample> _soundBankSampleDictionary;
    private Dictionary<string, AudioClip[]> _soundBankDictionary ;

    private AudioSource _audioSource;
    #endregion
    #region Properties
    
    public SoundGroup[] SoundGroups
    {
        get { return _soundGroups; }
        private set { _soundGroups = value; }
    }

    private Dictionary<string, AudioClip[]> SoundBankDictionary
    {
        get { return _soundBankDictionary; }
        set { _soundBankDictionary = value; }
    }

    public AudioSource CachedAudioSource
    {
        get { return _audioSource; }
        private set { _audioSource = value; }
    }
    #endregion
    #region Methods

    protected virtual void Awake()
    {
        CreateDictionary();
        CachedAudioSource = GetComponent<AudioSource>();
        DebugTools.Assert(
            (CachedAudioSource != null),
            string.Format(
                "SoundBank {0} has no AudioSource\n",
                DebugTools.GetHierarchy(gameObject)));
    }
    
    /// <summary>
    /// Each call adds one new AudioSample component per group to this GameObject and replaces both
    /// dictionaries. A duplicate or null group name makes Dictionary.Add throw, which stops the
    /// loop partway through.
    /// </summary>
    public void CreateDictionary()
    {
        _soundBankDictionary = 
            new Dictionary<string, AudioClip[]>(SoundGroups.Length);
        _soundBankSampleDictionary =
            new Dictionary<string, AudioSample>(SoundGroups.Length);
        foreach (SoundGroup group in SoundGroups)
        {
            _soundBankDictionary.Add(group._name, group._sounds);
            AudioSample audioSample = 
                gameObject.AddComponent<AudioSample>();
            audioSample.Path = group._path;    
            _soundBankSampleDictionary.Add(group._name,audioSample);
        }
    }
    
    public void Play(string soundgroup)
    {
        GetAudioNode(soundgroup).PlayOneShot(1f);
    }

    public void PlayLoop(string soundgroup)
    {
        GetAudioNode(soundgroup).Play();
    }

    public void Stop(string soundgroup)
    {
        GetAudioNode(soundgroup).Stop();
    }

    /// <summary>
    /// An unknown name leaves node at null, so Play, PlayLoop and Stop then throw a
    /// NullReferenceException instead of skipping the sound.
    /// </summary>
    public AudioSample GetAudioNode(string name)
    {
        AudioSample node;
        _soundBankSampleDictionary.TryGetValue(name, out node);
        return node;
    }
    #endregion

}
