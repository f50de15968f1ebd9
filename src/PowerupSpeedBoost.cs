/// <summary>
/// Speed boost pickup; ChaseBelnonoMCControl.CollectPowerupSpeedBoost applies the effect.
/// </summary>
public class PowerupSpeedBoost : Collectable
{
}
