// Stand-in for NGUI 2 (outside code): UIButton and UIButtonSound (no sound is played).
using UnityEngine;

public class UIButton : MonoBehaviour
{
}

public class UIButtonSound : MonoBehaviour
{
	public float volume = 1f;
}
