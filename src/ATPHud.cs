/*
 * Button handlers forwarding to the game manager; a new game regenerates the path before
 * resetting, while retry only resets.
 */
using UnityEngine;

public class ATPHud : MonoBehaviour
{
    public ATPGameManager GameManager;

    public void MainMenuClicked()
    {
        GameManager.ReturnToMenu();
    }

    public void NewGameClicked()
    {
        GameManager.GeneratePath();

        GameManager.ResetGame();
    }

    public void RetryClicked()
    {
        GameManager.ResetGame();
    }

}
