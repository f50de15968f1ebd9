/// <summary>
/// Clock pickup; ChaseBelnonoMCControl.CollectPowerupTimeBonus adds TimeBonus seconds to the game
/// timer.
/// </summary>
public class PowerupTimeBonus : Collectable
{
    public float TimeBonus = 5f;
}
