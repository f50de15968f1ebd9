// Stand-in for the studio's native movie player plugin (outside code): a movie prints what it plays and finishes on a later frame.
using System;
using UnityEngine;

public class SellariaMoviePlayer : MonoBehaviour
{
	static SellariaMoviePlayer instance;
	public static SellariaMoviePlayer Instance { get { return NativeSide.Manager(ref instance, "SellariaMoviePlayer"); } }

	public static bool IsValid() { return instance != null; }

	public event Action OnMovieDidFinished;

	public void PlayMovie(string path, float volume)
	{
		Console.WriteLine("[Movie] play " + path + " at volume " + volume);
		NativeSide.Later(() => { if (OnMovieDidFinished != null) OnMovieDidFinished(); });
	}
}
