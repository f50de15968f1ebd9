/*
 * Collects AudioSources at Awake into a private list. The editor-assigned sources come first, then
 * either those in this object's hierarchy or only those on this object itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioRegisterer : MonoBehaviour {

    private List<AudioSource> _allAudioSources = new List<AudioSource>();

    public bool AddChildAudioSources = false;
    public List<AudioSource> AudioSourcesToRegister = new List<AudioSource>();
    public bool AddSibblingAudioSources = true;

    	// Use this for initialization
	void Awake () 
    {
        _allAudioSources.Clear();
        _allAudioSources.AddRange(AudioSourcesToRegister);
        if (AddChildAudioSources)
        {
            // Takes precedence over the sibling flag. Sources already in the editor list are added
            // again rather than filtered.
            _allAudioSources.AddRange(gameObject.GetComponentsInChildren<AudioSource>());
        }
        else
        {
            if(AddSibblingAudioSources)
            {
                _allAudioSources.AddRange(gameObject.GetComponents<AudioSource>());
            }
        }
	}
	
    void Destroy()
    {
        
    }
}
