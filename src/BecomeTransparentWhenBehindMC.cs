using UnityEngine;

/// <summary>
/// Scenery that fades out while it stands between the camera and the main character, so the
/// character stays visible. The chase game manager sets both transforms when a run starts.
/// </summary>
public class BecomeTransparentWhenBehindMC : MonoBehaviour
{
	public static Transform sCameraTransform;
	public static Transform sMainCharacterTransform;

	/// <summary>
	/// How far from the camera-to-character line this object still counts as in the way.
	/// </summary>
	public float Radius = 2f;
	public float TransparentAlpha = 0.3f;
	/// <summary>
	/// Alpha change per second.
	/// </summary>
	public float FadeSpeed = 3f;

	private Renderer[] _renderers;
	private float _alpha = 1f;

	private void Awake()
	{
		_renderers = GetComponentsInChildren<Renderer>();
	}

	private void Update()
	{
		if (sCameraTransform == null || sMainCharacterTransform == null)
		{
			return;
		}
		float targetAlpha = IsBetweenCameraAndMC() ? TransparentAlpha : 1f;
		if (_alpha == targetAlpha)
		{
			return;
		}
		_alpha = Tools.MoveToTargetValue(_alpha, targetAlpha, FadeSpeed * Time.deltaTime);
		foreach (Renderer objectRenderer in _renderers)
		{
			Color color = objectRenderer.material.color;
			color.a = _alpha;
			objectRenderer.material.color = color;
		}
	}

	private bool IsBetweenCameraAndMC()
	{
		Vector3 toCharacter = sMainCharacterTransform.position - sCameraTransform.position;
		Vector3 toObject = transform.position - sCameraTransform.position;
		float along = Vector3.Dot(toObject, toCharacter.normalized);
		// In front of the camera, nearer than the character, and close to the line between them.
		return along > 0f && along < toCharacter.magnitude && (toObject - toCharacter.normalized * along).sqrMagnitude < Radius * Radius;
	}
}
