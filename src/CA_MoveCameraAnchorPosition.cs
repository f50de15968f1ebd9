/*
 * Each late frame, this anchor moves to the camera manager's target position and turns to face
 * along the main character spline near that point. The track query takes _distanceMax and returns
 * two spline positions, and the anchor's forward runs from the first to the second. _lastBlock is
 * passed by reference, so whatever the query writes back is kept between frames.
 */
using UnityEngine;

public class CA_MoveCameraAnchorPosition : MonoBehaviour {

    [SerializeField]
    private ChaseBelnonoCameraManager _chaseBelnonoCameraManager;

    private Transform _cachedTransform;

    [SerializeField]
    private float _distanceMax = 2.5f;

    private PathComponent _lastBlock;

    private Vector3 _pos;

    //-----------------------------
    //-----------------------------
    private void Awake()
    {
        _cachedTransform = transform;
    }

    public void LateUpdate()
    {
        _pos = _chaseBelnonoCameraManager.TargetTransform.TargetPosition;

        Vector3 firstPosition, secondPosition;
        ManagerSingleton<TrackGenerator>.Instance.GetProjectedSplinePositionsAllTracks(SplineType.eMainCharacter, _pos, _distanceMax, out firstPosition, out secondPosition, ref _lastBlock);

        _cachedTransform.position = _pos;
        _cachedTransform.rotation = Quaternion.LookRotation ( secondPosition - firstPosition );
    }
}
