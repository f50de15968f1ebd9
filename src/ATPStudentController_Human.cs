/*
 * Touch controller for a student. It acts only while the game is not paused, the student is not
 * killed and the librarian is in its search state. A tap on the first touch assigned to the
 * student's own Input plays the catch particles and asks the control for a sound.
 */
using UnityEngine;

public class ATPStudentController_Human : ATPStudentController
{
	protected void Update ()
	{
        if (GameFlowManager.IsPaused())
            return;

        if (Control.ControlledObject.Killed)
		    return;

        ATPLibrarian librarian = Control.ControlledObject.GameManager.Librarian;

        State state = librarian.Control.GetCurrentState();
        if (state != null && state.GetType() == typeof(ATPLibrarianState_Search))
        {
            if (Control.ControlledObject.Input.AssignedTouches != null)
            {
                if (Control.ControlledObject.Input.AssignedTouches.Count > 0)
                {
                    if (Control.ControlledObject.Input.AssignedTouches[0].GetTouchInfo().IsTapped())
                    {
                        // The particles replay on every tap, but MakeSound reports only once until
                        // Reset.
                        foreach (ParticleSystem particleSystem in Control.ControlledObject.CatchedParticleSystems)
                            particleSystem.Play();

                        Control.MakeSound();
                    }
                }
            }
        }
	}
}
