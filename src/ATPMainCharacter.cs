/*
 * Main character body. It remembers its spawn pose so Reset can return there with no velocity and
 * no coins, and Reset also resets its control. Its collider is looked up in Start.
 */
using UnityEngine;

public class ATPMainCharacter : ATPCharacter
{
    public CapsuleCollider Collider;

    public ATPGameManager GameManager;
    public ATPMainCharacterControl Control;

    public Animator MainCharacterAnimator;

    private Quaternion _originalRotation;
    private Vector3 _originalStartPosition;

    public float SpeedDectectionPenalty = 0.05f;

    public float MinimalSpeedRatioToIncreaseFloor = 0.2f;

    float _coinCount;

    protected override void Awake()
    {
        base.Awake();
        _originalRotation = transform.localRotation;
        _originalStartPosition = transform.position;
    }

    protected override void Start()
	{
		base.Start();
        // Replaces any collider assigned in the inspector with the first CapsuleCollider found
        // among the children.
        Collider = GetComponentInChildren<CapsuleCollider>();
	}

    public override void Reset()
    {
        base.Reset();
        transform.position = _originalStartPosition;
        transform.localRotation = _originalRotation;

        CachedRigidbody.velocity = Vector3.zero;
        _coinCount = 0;

        Control.Reset();
    }

    public void AddCoin(ATPCoin coin)
    {
        _coinCount++;
    }

    /// <summary>
    /// Uses the magnitude, so for example a SideSpeed of -0.15 against the 0.2 default still counts
    /// as minimal.
    /// </summary>
    public bool IsAtMinimalSpeed()
    {
        return Mathf.Abs(Control.SideSpeed) < MinimalSpeedRatioToIncreaseFloor;
    }
}
