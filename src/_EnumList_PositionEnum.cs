/// <summary>
/// Small shared enumerations for items, update timing, spline following, collectables, swipes,
/// camera sides and window states. In CollectableType and SwipeDirection, Count equals the number
/// of members before it, and SwipeDirection.None is -1.
/// </summary>
public enum ItemType
{
    Obstacle,
    Collectable,
    Coin,
    Powerup,
}

public enum UpdateTimeType
{
    Update,
    FixedUpdate,
    LateUpdate,
}

public enum FollowSplineType
{
    eLoop,
    eTwoWay,
    eOneWay
}

public enum CollectableType
{
    Magnet,
    Invulnerability,
    BigCoin,
    TimeBonus,
    CoinMultiplier,
    SpeedBoost,
    Count,
    None,
}

public enum SwipeDirection
{
    None = -1,

    Up,
    Down,
    Left,
    Right,

    Count
}

public enum CameraSideType
{
    Forward,
    Left,
    Right,
    Last
}

public enum WindowState
{
    Closed,
    Opened,
    Opening,
    Closing
}
