using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Inner node of the volume tree, e.g. "Music" or "SFX.UI.Tally". Played, it plays one of its own
/// samples picked at random; stopped or faded out, it acts on everything below it.
/// </summary>
public class AudioDataGroup : AudioNode
{
    public AudioDataSample GetRandomSample()
    {
        List<AudioDataSample> samples = new List<AudioDataSample>();
        foreach (AudioNode child in _childs.Values)
        {
            if (child is AudioDataSample)
            {
                samples.Add((AudioDataSample)child);
            }
        }
        return samples.Count == 0 ? null : samples[Random.Range(0, samples.Count)];
    }

    override public void Play()
    {
        GetRandomSample().Play();
    }
    override public void Play(float delay)
    {
        GetRandomSample().Play(delay);
    }
    override public void PlayOneShot(float volume = 1f)
    {
        GetRandomSample().PlayOneShot(volume);
    }
    override public void FadeIn(float delay, float time)
    {
        GetRandomSample().FadeIn(delay, time);
    }
    override public void FadeOut(float time)
    {
        foreach (AudioNode child in _childs.Values)
        {
            if (child.IsPlaying())
            {
                child.FadeOut(time);
            }
        }
    }
    override public void Stop()
    {
        TraverseStop();
    }
    override public bool IsPlaying()
    {
        foreach (AudioNode child in _childs.Values)
        {
            if (child.IsPlaying())
            {
                return true;
            }
        }
        return false;
    }
}
