/*
 * Base student controller that holds the control it drives and returns the InputController
 * instance.
 */
using UnityEngine;

public class ATPStudentController : MonoBehaviour
{
    public ATPStudentControl Control;

    public InputControl GetInputControl()
    {
        return InputController.GetInstance();
    }
}
