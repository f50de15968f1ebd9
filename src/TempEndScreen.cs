/*
 * Offers one button action that hands control to the game manager's menu return.
 */
using UnityEngine;

public class TempEndScreen : MonstersUniversityMenu {

    public void ReturnToMenu()
    {
        ManagerSingleton<GameManager>.Instance.ReturnToMenu();
    }
	
}
