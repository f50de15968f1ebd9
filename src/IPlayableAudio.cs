/*
 * Internal contract for audio that can be played, faded in and out, stopped and queried.
 */
using UnityEngine;

internal interface IPlayableAudio{
	void Play();
	void Play( float delay );
	void PlayOneShot(float volume=1.0f);
	void FadeIn( float delay, float time);
	void FadeOut( float time);
	void Stop();
	bool IsPlaying();
}
