/*
 * Base controller that holds the control it drives and returns the InputController instance.
 */
using UnityEngine;

public class ATPMainCharacterController : MonoBehaviour
{
    public ATPMainCharacterControl Control;

    public InputControl GetInputControl()
    {
        return InputController.GetInstance();
    }
}
