/// <summary>
/// Magnet pickup; ChaseBelnonoMCControl.CollectPowerupCapMagnet applies the effect.
/// </summary>
public class PowerupCapMagnet : Collectable
{
}
