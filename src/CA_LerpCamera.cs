using UnityEngine;

/// <summary>
/// Lerp between different camera target transforms depending on the distance between main character and Belnono.
/// </summary>
public class CA_LerpCamera : LerpBetweenCamera
{
	/// <summary>
	/// Main character transform.
	/// </summary>
	[SerializeField]
	private Transform _mainCharacterTransform = null;
	/// <summary>
	/// Belnono transform.
	/// </summary>
	[SerializeField]
	private Transform _belnonoTransform = null;

	[SerializeField]
	private float _distanceBetweenCharactersForMinZoom = 3.0f;
	[SerializeField]
	private float _distanceBetweenCharactersForMaxZoom = 15.0f;

	[SerializeField]
	private AnimationCurve _distanceFactor = new AnimationCurve(new Keyframe(0.0f, 0.0f, 0.0f, 1.0f), new Keyframe(1.0f, 1.0f, 1.0f, 0.0f));

	protected override float GetDistanceFactor()
	{
		// Height is dropped so only distance on the ground plane counts.
		Vector3 difference = _mainCharacterTransform.position - _belnonoTransform.position;
		difference.y = 0;
		// Distance is mapped to 0..1 between the min and max zoom distances, then reshaped by the
		// curve; with defaults, 9 units apart gives 0.5 before the curve.
		return this._distanceFactor.Evaluate(Tools.ToClampedPercent(difference.magnitude, this._distanceBetweenCharactersForMinZoom, this._distanceBetweenCharactersForMaxZoom)); 
	}
}
