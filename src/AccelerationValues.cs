/// <summary>
/// Pairs a speed with an acceleration; both fields stay zero unless set.
/// </summary>
public class AccelerationValues
{
    public float Speed;
    public float Acceleration;

    public AccelerationValues()
    {
    }

    public AccelerationValues(float speed, float acceleration)
    {
        Speed = speed;
        Acceleration = acceleration;
    }
}
