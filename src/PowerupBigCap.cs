/// <summary>
/// Big coin pickup; ChaseBelnonoMCControl.CollectPowerupBigCap applies the effect.
/// </summary>
public class PowerupBigCap : Collectable
{
}
