/*
 * Flashes an overlay every frame. It is green while the librarian holds someone other than the
 * main character to throw out, otherwise red while the detection multiplier is above 1. The alpha
 * follows the sine of a phase that grows with time.
 */
using UnityEngine;

public class Detectometer : MonoBehaviour
{
    public ATPGameManager GameManager;
    public UISprite OverlaySprite;

    private float _flashPhase = 0.0f;

    private void Update()
    {
        bool wantCarry = GameManager.Librarian.CharacterToThrowOut != null && GameManager.Librarian.CharacterToThrowOut != GameManager.MainCharacter;
        float multFact = GameManager.MainCharacter.FinalDetectionMultiplier;

        Color overlayColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        float flashFact = 0.0f;
        if (wantCarry)
        {
            flashFact = 10.0f;
        }
        else if (multFact > 1.0f)
        {
            // Example: a multiplier of 2 advances the phase at 10 per second, the same rate as the
            // carry case.
            flashFact = 5.0f * multFact;
        }

        if (flashFact > 0.0f)
        {
            _flashPhase += flashFact * Time.deltaTime;
            // The amplitude is 1 - 1/(2m): m = 2 gives 0.75 and m = 1 gives 0.5.
            overlayColor.a = (1.0f - 1.0f / (multFact * 2.0f)) * Mathf.Sin(_flashPhase);
        }
        else
        {
            // Resetting the phase makes the next flash start from zero; the alpha stays 0.
            _flashPhase = 0.0f;
        }

        if (wantCarry)
        {
            overlayColor.r = 0.0f;
            overlayColor.g = 1.0f;
            overlayColor.b = 0.0f;
        }
        else
        {
            // Red shade.
            overlayColor.r = 1.0f;
            overlayColor.g = 0.0f;
            overlayColor.b = 0.0f;
        }

        OverlaySprite.color = overlayColor;
    }
}
