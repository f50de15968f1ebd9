/*
 * Plays UI tweens forward on Start, then plays them backward once the timer made in Awake from
 * TweenTime reports done. Update ticks that timer every frame.
 */
using UnityEngine;

public class TweenForwardThenBackward : MonoBehaviour
{
    [SerializeField] private UITweener[] _tweens;
    [SerializeField] private float _tweenTime;

    private Timer _timer;

    private bool _forward = true;

    public UITweener[] Tweens { get { return _tweens; } }
    public float TweenTime { get { return _tweenTime; } }

    protected virtual void Awake()
    {
        _timer = new Timer(TweenTime);
    }

    protected virtual void Start()
    {
        StartTweens();
    }

    protected virtual void OnDestroy()
    {
    }

    public void Update()
    {
        _timer.Update(Time.deltaTime);
        if(_timer.IsDone())
        {
            if(_forward)
            {
                foreach(UITweener tween in Tweens) tween.Play(false);
            }
            // Clearing the flag keeps the reverse from repeating. A later StartTweens plays
            // forward again with no second reverse.
            _forward = false;
        }
    }

    public void StartTweens()
    {
        foreach(UITweener tween in Tweens) tween.Play(true);
    }
}
