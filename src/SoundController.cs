/*
 * Plays named sound prefabs by instantiating them at a transform. Each instance that carries a
 * SoundScript is tracked with its name, animation ID and loop flag. Stopping by name or all at
 * once fades looping instances out and ends the others immediately, removing their entries either
 * way. A SoundScript that finishes a non-looping clip reports back through DeleteFinishedSound.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundController : MonoBehaviour
{
    [System.Serializable]
    public class SoundClip
    {
        public string Name;
        public GameObject Clip;
    }
    
    public class SoundStructure
    {
        public int AnimationID;
        public GameObject Sound;
        public string SoundName;
        public bool Looping;
    }

    /// <summary>
    /// Follows the renderer visibility callbacks on this object.
    /// </summary>
    public bool _onScreen = false;

    public List<SoundClip> Sounds = new List<SoundClip>();
    private List<SoundStructure> _audioPlayingList = new List<SoundStructure>();
        
    void Awake()
	{
    }

    void Start()
    {
    }

	void Update ()
	{
	}
		
	void OnBecameVisible()
	{
        _onScreen = true;
	}
		
	void OnBecameInvisible()
	{
        _onScreen = false;
	}

    public void PlaySound(string soundName, Transform parentTransform, int animationID, bool parentToTransform, float pitchModifier)
	{
        // Only the first entry with a matching name is used. An unknown name or an empty prefab
        // plays nothing.
        SoundClip clip = Sounds.Find(sound => sound.Name == soundName);
        if (clip != null && clip.Clip != null)
	    {
            GameObject audioGO = (GameObject)GameObject.Instantiate(clip.Clip);
            SoundScript audio = audioGO.GetComponent<SoundScript>();
            audioGO.transform.position = parentTransform.position;
            if (parentToTransform)
            {
                audioGO.transform.parent = parentTransform;
            }
            // An instance without a SoundScript is still created and placed but never tracked, so
            // none of the stop methods reach it.
            if(audio != null)
	        {
                audio.SetSoundController(this);
                audio.PitchModifier = pitchModifier;
                SoundStructure soundS = new SoundStructure();
                soundS.Sound = audio.gameObject;
                soundS.AnimationID = animationID;
                soundS.SoundName = clip.Name;
                soundS.Looping = audio.IsLooping();
                _audioPlayingList.Add(soundS);
                // Activated after PitchModifier is set, so the clip and pitch picked here use the
                // modifier.
                audio.Activate();
            }
	    }
	}

    public void StopSoundByName(string soundName)
    {
        if(!string.IsNullOrEmpty(soundName))
        {
            // Walks backwards so that removing entry i leaves the indices still to visit
            // unchanged.
            for(int i = _audioPlayingList.Count-1 ; i >= 0 ; --i)
            {
                if(_audioPlayingList[i].SoundName == soundName)
                {
                    StopSoundByPlayingIndex(i);
                }
            }
        }
    }

	public void StopAllSound()
	{
        
        for (int index = _audioPlayingList.Count -1; index >= 0; index--)
        {
            if (_audioPlayingList[index].Sound != null)
            {
                SoundScript sound = _audioPlayingList[index].Sound.GetComponent<SoundScript>();
                // Sounds that are not killable stay playing and stay in the list.
                if (sound.Killable)
                {
                    StopSoundByPlayingIndex(index);
                }
            }
        }
	}

	public void DeleteFinishedSound(int soundID)
	{
		for(int  index = _audioPlayingList.Count -1; index >= 0; index--)
		{
            // Matches by GameObject instance ID and stops after the first hit.
            if (_audioPlayingList[index].Sound.GetInstanceID() == soundID)
            {
                SoundScript sound = _audioPlayingList[index].Sound.GetComponent<SoundScript>();
                sound.Deactivate();
                _audioPlayingList.Remove(_audioPlayingList[index]);
				return;
            }
		}
	}

    private void StopSoundByPlayingIndex(int index)
    {
        if (index >= 0 && index < _audioPlayingList.Count)
        {
            SoundScript sound = _audioPlayingList[index].Sound == null ? null : _audioPlayingList[index].Sound.GetComponent<SoundScript>();
            if (sound != null)
            {
                if (sound.IsLooping())
                {
                    sound.FadeOutSound();
                }
                else
                {
                    sound.Deactivate();
                }
                
            }
            // The entry is removed at once, even while a looping instance is still fading out.
            _audioPlayingList.Remove(_audioPlayingList[index]);
        }
    }
}
