/// <summary>
/// Coin multiplier pickup; ChaseBelnonoMCControl.CollectPowerupCapMultiplier applies the effect.
/// </summary>
public class PowerupCapMultiplier : Collectable
{
}
