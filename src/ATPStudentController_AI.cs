/*
 * Declares no members, so it behaves exactly as ATPStudentController.
 */
using UnityEngine;

public class ATPStudentController_AI : ATPStudentController
{

}
