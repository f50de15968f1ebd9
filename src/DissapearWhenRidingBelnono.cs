using UnityEngine;

/// <summary>
/// Hides this object's renderers while the main character rides Belnono, as collectables do, and
/// shows them again when the ride ends. The chase game manager sets the character when a run
/// starts.
/// </summary>
public class DissapearWhenRidingBelnono : MonoBehaviour
{
	public static ChaseBelnonoMCControl sMainCharacter;

	private Renderer[] _renderers;
	private bool _visible = true;

	private void Awake()
	{
		_renderers = GetComponentsInChildren<Renderer>();
	}

	private void Update()
	{
		bool visible = sMainCharacter == null || !sMainCharacter.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono);
		if (visible == _visible)
		{
			return;
		}
		_visible = visible;
		foreach (Renderer objectRenderer in _renderers)
		{
			objectRenderer.enabled = visible;
		}
	}
}
