/*
 * Student state machine whose one behavior is a noise that fires at most once until Reset.
 */
using UnityEngine;

public class ATPStudentControl : StateMachine
{
    public ATPStudent ControlledObject;

    private bool mb_MadeSound = false;

	// Animation
	private Sellaria_Animation mo_Animation;

    public override bool CheckAndExecuteTransition(int au16_TransitionID)
    {
        return false;
    }

    public override void Reset()
    {
        base.Reset();

        mb_MadeSound = false;
    }

    /// <summary>
    /// Only the first call after Reset reports a sound of strength 1.1; later calls do nothing.
    /// </summary>
    public void MakeSound()
    {
        if (!mb_MadeSound)
        {
            mb_MadeSound = true;

            ControlledObject.GameManager.SoundEvent(ControlledObject, 1.1f);
        }
    }
}
