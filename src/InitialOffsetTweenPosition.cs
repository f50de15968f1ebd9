/*
 * Position tween that resets and snaps to its from position each time it is enabled.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/InitialOffsetTweenPosition")]
public class InitialOffsetTweenPosition : TweenPosition
{
    protected override void OnEnable()
    {
        base.OnEnable();

        Reset();
        cachedTransform.localPosition = from;
    }
}
