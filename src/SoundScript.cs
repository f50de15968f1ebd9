/*
 * Plays a sound prefab instance. On activation it picks a clip by a weighted random draw that
 * avoids repeating the last clip, sets a random pitch and starts the AudioSource. LateUpdate then
 * fades looping clips in, and out once asked. It also detects the end of one-shot clips and hands
 * them to the SoundController, or destroys the object itself.
 */
using UnityEngine;

[System.Serializable]
public class RandomAudioClip
{
    public AudioClip Sound;
    /// <summary>
    /// Relative weight. VerifyPercentages rewrites it in place as a share of 1.
    /// </summary>
    public float Percentage = 1;
}

public class SoundScript : MonoBehaviour
{
	public RandomAudioClip[] AudioClips;

	public bool FadeEffect = false;
	public float FadeInTime;
	public float FadeOutTime;

	public bool PlayFromStart;

	public float MinPitch = 1;
	public float MaxPitch = 1;
    public float PitchModifier = 1;

    public bool Killable = true;

	private SoundController SoundController;
	private bool SoundIsFinished = false;
    private float AudioClipLenght = 0;
    private float TimeHasBeenStarted = float.MinValue;
	private AudioSource AudioThis;
	private float DefaultVolume;
	private bool fadeInDone = false;
	private bool fadingOut = false;
	private float _defaultPitch = -1;

    private AudioClip _lastClipPlayed;

	void Awake()
	{
		AudioThis = GetComponent<AudioSource>();
		// Captured once as the target level for fades and resets.
		DefaultVolume = AudioThis.volume;
        AudioThis.Stop();
        enabled = true;
        // Activate runs here and again when SoundController calls it, and each run re-picks the
        // clip and pitch.
        Activate();
    }

    void OnDestroy()
    {
      
    }

	public void Activate()
	{
        AudioThis.Stop();
        VerifyPercentages();
        AudioThis.clip = ChooseAudioClip();
        if(AudioThis.clip == null)
        {
            return;
        }
        if (!IsLooping())
        {
            AudioClipLenght = AudioThis.clip.length;
            TimeHasBeenStarted = Time.time;
        }
        else if(!FadeEffect)
        {
            // Looping clips without a configured fade get 0.1 second fades in and out.
            FadeEffect = true;
            FadeInTime = 0.1f;
            FadeOutTime = 0.1f;

        }

        float random = Random.value;
        // Interpolates between the scaled bounds. MinPitch 0.9, MaxPitch 1.1, modifier 1 and a
        // draw of 0.25 give 0.25*1.1 + 0.75*0.9 = 0.95.
        AudioThis.pitch = (random * (MaxPitch * PitchModifier)) + ((1 - random) * (MinPitch * PitchModifier));
		if (FadeEffect)
        {
            AudioThis.volume = 0;
        }
        audio.Play();
		SoundIsFinished = false;
	}

    public void ResetDefaultPitch()
    {
        if (AudioThis != null && _defaultPitch != -1f)
        {
            AudioThis.pitch = _defaultPitch;
        }
    }

	public void Deactivate()
	{
		SoundIsFinished = true;

		if(gameObject)
		{
			gameObject.SetActive(false);
		}
		AudioThis.Stop();

		fadeInDone = false;
		fadingOut = false;
		AudioThis.volume = DefaultVolume;
		Destroy(this.gameObject);
	}

	void LateUpdate()
	{
        if (gameObject.activeSelf)
		{
			if (FadeEffect && !fadeInDone && IsLooping()) //Fade In
			{
				// Adds a share of DefaultVolume each frame, so full volume is reached after about
				// FadeInTime seconds. A fade-out request waits until this completes.
				AudioThis.volume += DefaultVolume * Time.deltaTime / FadeInTime;
				if (AudioThis.volume >= DefaultVolume)
				{
					AudioThis.volume = DefaultVolume; 
					fadeInDone = true;
				}
			}
			else if(FadeEffect && IsLooping() && fadingOut) //Fade out loop
			{
				AudioThis.volume -= DefaultVolume * Time.deltaTime / FadeOutTime;
				if (AudioThis.volume <= 0)
				{
					AudioThis.volume = 0;
					Deactivate();
				}
			}
			else if(!SoundIsFinished && Time.time > TimeHasBeenStarted + AudioClipLenght && !IsLooping())
			{
				// A one-shot clip is over once game time passes its start time plus its length.
				SoundIsFinished = true;
				if (SoundController)
				{
					SoundController.DeleteFinishedSound(gameObject.GetInstanceID());	
				}
                else
                {
                    Deactivate();
                }
			}
			else
			{
				AudioThis.volume = DefaultVolume;
			}
		}
	}

	public void SetSoundController(SoundController soundController)
	{
		SoundController = soundController;
	}

	public void FadeOutSound()
	{
		fadingOut = true;
	}																			

	private void VerifyPercentages()
	{
		float maxPercentages = 0;
		foreach (RandomAudioClip random in AudioClips)
		{
		    if (random != null)
		    {
		        if (AudioClips.Length > 1 && _lastClipPlayed != null && random.Sound.name == _lastClipPlayed.name)
		        {
		            // When there is a choice, the last clip played gets zero weight, steering the
		            // draw toward another clip.
		            random.Percentage = 0;
		        }
		        else
		        {
                    if (random.Percentage <= 0)
		            {
		                // Zero or negative weights become 0.01, so each of the other clips keeps a
		                // small chance.
		                random.Percentage = 0.01f;
		            }
		            maxPercentages += random.Percentage;
		        }
		    }
		}

        foreach (RandomAudioClip randomAudioClip in AudioClips)
        {
            if (randomAudioClip != null)
            {
                // Normalizes the weights to sum to 1, so weights 1 and 3 become 0.25 and 0.75.
                randomAudioClip.Percentage = randomAudioClip.Percentage / maxPercentages;
            }
        }
	}

    // Return the random clip of the sound
	private AudioClip ChooseAudioClip()
	{
		float random = Random.value;
	    float totalSoFar = 0;
		
		for (int index = 0; index < AudioClips.Length; index++)
		{
            totalSoFar += AudioClips[index].Percentage;
            // Picks the first clip whose running total reaches the draw. With weights 0.25 and
            // 0.75, a draw of 0.6 picks the second clip.
            if (totalSoFar >= random)
            {
                _lastClipPlayed = AudioClips[index].Sound;
                return AudioClips[index].Sound;
            }
        }
        // Reached only if rounding leaves the total below the draw. In that case the current clip
        // is kept.
        return AudioThis.clip;
	}
    		
    public bool IsLooping()
	{
        return AudioThis.loop;
	}

    void OnApplicationQuit()
    {
        AudioThis.Stop();
        Destroy(this.gameObject);
    }
}
