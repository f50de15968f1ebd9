/*
 * Base node of a named audio tree in which each node's absolute volume is its parent's absolute
 * volume times its own clamped local volume. Init, destroy and stop calls recurse depth-first
 * through the child dictionary, and subclasses supply the playback operations.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AudioNode : IPlayableAudio
{
    protected Dictionary<string, AudioNode> _childs = new Dictionary<string, AudioNode>();
    protected AudioNode _parent;
    protected float _localVolume = 1f;
    protected float _absoluteVolume = 1f;

    public AudioNode Parent { get { return _parent; } set { _parent = value; } }
    /// <summary>
    /// Replacing the dictionary does not set Parent on the new children and does not recompute
    /// volumes.
    /// </summary>
    public Dictionary<string, AudioNode> Childs { get { return _childs; } set { _childs = value; } }
    public float Volume { get { return _localVolume; } 
                        set 
                        { 
                            // Values outside 0..1 are clamped, then this node and its whole
                            // subtree recompute their absolute volume.
                            _localVolume = Mathf.Clamp(value, 0f, 1f);
                            TraverseUpdateVolume();
                        } }
    public float AbsoluteVolume { get { return _absoluteVolume; } }

    virtual public void TraverseInit()
    {
        foreach (KeyValuePair<string, AudioNode> child in _childs)
        {
            child.Value.TraverseInit();
        }
    }

    virtual public void TraverseDestroy()
    {
        foreach (KeyValuePair<string, AudioNode> child in _childs)
        {
            child.Value.TraverseDestroy();
        }
    }

    virtual public void TraverseStop()
    {
        foreach (KeyValuePair<string, AudioNode> child in _childs)
        {
            child.Value.TraverseStop();
        }
    }

    virtual protected void TraverseUpdateVolume()
    {
        if (_parent != null)
        {
            // Reads the parent's cached value, so the parent must already be current. For example,
            // parent 0.5 times local 0.8 gives 0.4.
            _absoluteVolume = _parent._absoluteVolume * _localVolume;
        }
        else
        {
            _absoluteVolume = _localVolume;
        }

        foreach (KeyValuePair<string, AudioNode> child in _childs)
        {
            child.Value.TraverseUpdateVolume();
        }
    }

    //pure abstract implementation for audio interaction

    public abstract void Play();
    public abstract void Play(float delay);
    public abstract void PlayOneShot(float volume = 1f);
    public abstract void FadeIn(float delay, float time);
    public abstract void FadeOut(float time);
    public abstract void Stop();
    public abstract bool IsPlaying();
}
