/*
 * A trigger volume announces camera interest points through static events shared by all instances.
 * On entry it raises InterestPointEnterEvent once per entering object, with its interest point and
 * camera name. On exit it raises BackToNormalEvent unless that is disabled. Re-enabling the
 * component clears the record of objects that already triggered.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraInterestPointTrigger : MonoBehaviour
{
    [SerializeField]
    private Transform _interestPoint;

    public string InterestPointCameraName = "InterestPoint";

    public List<GameObject> _alreadyTriggered = new List<GameObject>();

    public bool BackToNormalEventDisabled;

    public static event System.Action<Collider, Transform, string> InterestPointEnterEvent;

    public static event System.Action<Collider> BackToNormalEvent;

    protected void OnTriggerEnter(Collider other)
    {
        // A second entry by the same object is ignored until the component is enabled again.
        if (this._alreadyTriggered.Exists(p => p == other.gameObject))
        {
            return;
        }

        this._alreadyTriggered.Add(other.gameObject);

        InterestPointEnterEvent.Invoke(other, _interestPoint, InterestPointCameraName);
    }

    protected void OnTriggerExit(Collider other)
    {
        if (BackToNormalEvent != null && BackToNormalEventDisabled == false)
        {
            BackToNormalEvent.Invoke(other);
        }
    }

    private void OnEnable()
    {
        this._alreadyTriggered.Clear();
    }
}
