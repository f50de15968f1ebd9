/*
 * Holds a librarian control and returns the shared input controller instance.
 */
using UnityEngine;

public class ATPLibrarianController : MonoBehaviour
{
  public ATPLibrarianControl Control;

  public InputControl GetInputControl()
  {
    return InputController.GetInstance();
  }
}
