/*
 * A trigger volume raises static events for all listeners. On entry it asks for a switch to the
 * named camera, but only when a name is set and a handler exists. On exit it raises
 * BackToNormalEvent with the exiting collider.
 */
using UnityEngine;

public class ChangeCameraTrigger : MonoBehaviour
{
    [SerializeField]
    private string _cameraName;   public static event System.Action<Collider> BackToNormalEvent;

    public static event System.Action<Collider, string> ChangeCameraEvent;

    protected void OnTriggerEnter(Collider other)
    {
        if (ChangeCameraEvent != null && string.IsNullOrEmpty(this._cameraName) == false)
        {
            ChangeCameraEvent.Invoke(other, this._cameraName);
        }
    }

    protected void OnTriggerExit(Collider other)
    {
        if (BackToNormalEvent != null)
        {
            BackToNormalEvent.Invoke(other);
        }
    }
}
