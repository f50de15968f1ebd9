/*
 * Switches named windows for game flow: Pause and Resume also toggle GameFlowManager's pause, and
 * Pounce sends an A-button press to the input controller.
 */
using UnityEngine;

public class CA_UIManager : UIManager
{
	protected override void Init() 
	{
		base.Init();
	}

	public void Pause()
	{
		GameFlowManager.SetPause(true);
		ShowWindow("PauseMenu");
	}
	
	public void Resume()
	{
		GameFlowManager.SetPause(false);
		ShowWindow("HUD");
	}

	public void Pounce()
	{
		InputController.GetInstance().ButtonDown(Buttons.eButtonID.ke_A);
	}

	public void ShowTallyScreen() 
	{
		ShowWindow("TallyScreen");
	}

	public void ShowLevelUpScreen() 
	{
		ShowWindow("LevelUpScreen");
	}
}
