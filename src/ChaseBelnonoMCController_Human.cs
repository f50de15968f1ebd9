/*
 * Turns a human player's input into events and values for the attached ChaseBelnonoMCControl each
 * frame. Update returns early while the game is paused. It then reads the first assigned touch of
 * the Belnono's tap zone. With a control and input singleton present, it copies accelerometer X
 * force, maps keys to control calls, and reads the InputController singleton's first touch twice:
 * as a press sorted by screen region, and as a swipe sorted by angle. The accelerometer flag is
 * mirrored into the control's analog ride mode whenever it is set or a control is attached.
 */
using UnityEngine;

public class ChaseBelnonoMCController_Human : ChaseBelnonoMCController
{
    /// <summary>
    /// Half-width, in degrees, of the swipe sectors around 0 and 180 that count as strafes; the
    /// sectors between them split into jump and slide.
    /// </summary>
    public const float kf_HorizontalAngleRange = 40f;

	/// <summary>
	/// Backing field for pb_UseAccelerometer; it stays true until Start reads the saved setting.
	/// </summary>
	private bool mb_UseAccelerometer = true;

	// Use this for initialization
    protected override void Awake()
    {
        base.Awake();

    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

		// Assigned through the property so that a control attached before Start also receives the
		// saved setting.
		pb_UseAccelerometer = ManagerSingleton<SettingsManager>.Instance.GameSettings.UseAccelerometer;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void AttachToControl(ChaseBelnonoMCControl ao_Control)
    {
        // After the base attaches the control, the current flag is pushed onto it through the
        // property setter.
        base.AttachToControl(ao_Control);

        // override the controller accelerometer setting
        pb_UseAccelerometer = mb_UseAccelerometer;
    }

    public InputControl GetInputControl()
    {
        return InputController.GetInstance();
    }

	/// <summary>
	/// The setter keeps mb_UseAccelerometer and the control's pb_RideModeAnalog in step; with no
	/// control attached only the field changes, and the value reaches the control later in
	/// AttachToControl.
	/// </summary>
	public bool pb_UseAccelerometer
	{
		get { return mb_UseAccelerometer; }
		set
		{
			mb_UseAccelerometer = value;

			if(Control != null)
			{
				Control.pb_RideModeAnalog = value;
			}
		}
	}

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // While paused, no touch, key or accelerometer input reaches the control; base.Update has
        // already run by this point.
        if (GameFlowManager.IsPaused())
        {
            return;
        }

        // it needs to be here because the touch needs to be used immediately instead of waiting for ManagerSingleton<InputController>.Instance.AssignedTouches
        if (Control != null && Control.po_Belnono != null)
        {
            // Only the first assigned touch of the Belnono's own tap zone is checked; a release
            // that neither is nor was a swipe counts as tapping the Belnono.
            InputControl lInputControl = Control.po_Belnono.po_TapZone;
            if (lInputControl.AssignedTouches != null && lInputControl.AssignedTouches.Count > 0)
            {
                InputController.sAssignedTouch lsAssignedTouch = lInputControl.AssignedTouches[0];
                TouchInfo lsInfo = lsAssignedTouch.GetTouchInfo();

                if (lsInfo.IsReleased() && !lsInfo.IsSwiped() && !lsInfo.WasSwiped())
                {
                    Control.ControlledObject.SendEvent(ChaseBelnonoMC.eEvents.ke_BelnonoTapped);
                }

            }
        }

        if (Control != null && InputController.GetInstance() != null)
        {
			if(pb_UseAccelerometer == true)
			{
		        // Written only while the accelerometer is on; otherwise the control keeps whatever
		        // value it last had.
		        Control.pf_AccelerometerXPercent = InputController.GetInstance().GetAccelerometerForceX();

			}

            // The keys S, I, M, U and H call the control's Hack methods or send a Hit event,
            // whatever the touch input is.
            if (UnityEngine.Input.GetKeyDown(KeyCode.S))
            {
                Control.HackSpeedBoost();
            }

            if (UnityEngine.Input.GetKeyDown(KeyCode.I))
            {
                Control.HackInvulnerability();
            }

            if (UnityEngine.Input.GetKeyDown(KeyCode.M))
            {
                Control.HackMagnet();
            }

            if (UnityEngine.Input.GetKeyDown(KeyCode.U))
            {
                Control.HackMultiplier();
            }

            if (UnityEngine.Input.GetKeyDown(KeyCode.H))
            {
                Control.ControlledObject.po_EventReceiver.SendEvent<ChaseBelnonoMCEventList.eEvents>(ChaseBelnonoMCEventList.eEvents.ke_Hit);
            }


            // GetInputControl returns the same InputController singleton read again below, so the
            // press check and the swipe check both look at its first assigned touch.
            if (GetInputControl().AssignedTouches != null && GetInputControl().AssignedTouches.Count > 0)
            {
                InputController.sAssignedTouch lsAssignedTouch = GetInputControl().AssignedTouches[0];
                TouchInfo lsInfo = lsAssignedTouch.GetTouchInfo();

                if (lsInfo.IsPressed())
                {
                    Control.ControlledObject.SendEvent(ChaseBelnonoMC.eEvents.ke_ScreenTapped);

                    // A press sends ke_ScreenTapped plus exactly one of right or left, split at
                    // half the screen width; a press exactly on the midline counts as left.
                    if (lsInfo.GetPosition().x > UnityEngine.Screen.width * 0.5f)
                    {
                        Control.ControlledObject.SendEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedRight);
                    }
                    else
                    {
                        Control.ControlledObject.SendEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedLeft);
                    }

                    // Above 0.666 of the screen height it also sends ke_UpperThirdOfScreenTapped;
                    // e.g. on a screen 1080 high, y must exceed about 719.3.
                    if (lsInfo.GetPosition().y > UnityEngine.Screen.height * 0.666f)
                    {
                        Control.ControlledObject.SendEvent(ChaseBelnonoMC.eEvents.ke_UpperThirdOfScreenTapped);
                    }
                }
            }

            if (InputController.GetInstance() != null)
            {
                // Swipes are ignored while the controlled object has IsLockedInput set.
                if (!Control.ControlledObject.IsLockedInput && InputController.GetInstance().AssignedTouches != null && InputController.GetInstance().AssignedTouches.Count > 0)
                {
                    InputController.sAssignedTouch lsAssignedTouch = InputController.GetInstance().AssignedTouches[0];
                    TouchInfo lsInfo = lsAssignedTouch.GetTouchInfo();

                    if (lsInfo.IsSwiped())
                    {
                        Vector2 lv2_Direction = lsInfo.GetSwipeDirection();
                        float lf_Angle = VectorTools.GetAbsoluteAngle(lv2_Direction);

                        // With the 40 degree range, an angle of at most 40 or at least 320 strafes
                        // right, below 140 jumps, below 220 strafes left, and 220 to 320 slides;
                        // e.g. 90 gives ke_Jump, 200 gives ke_StrafeLeft, 270 gives ke_Slide.
                        if (lf_Angle <= kf_HorizontalAngleRange || lf_Angle >= 360f - kf_HorizontalAngleRange)
                        {
                            Control.ControlledObject.po_EventReceiver.SendEvent<ChaseBelnonoMCEventList.eEvents>(ChaseBelnonoMCEventList.eEvents.ke_StrafeRight);
                        }
                        else if (lf_Angle < 180f - kf_HorizontalAngleRange)
                        {
                            Control.ControlledObject.po_EventReceiver.SendEvent<ChaseBelnonoMCEventList.eEvents>(ChaseBelnonoMCEventList.eEvents.ke_Jump);
                        }
                        else if (lf_Angle < 180f + kf_HorizontalAngleRange)
                        {
                            Control.ControlledObject.po_EventReceiver.SendEvent<ChaseBelnonoMCEventList.eEvents>(ChaseBelnonoMCEventList.eEvents.ke_StrafeLeft);
                        }
                        else
                        {
                            Control.ControlledObject.po_EventReceiver.SendEvent<ChaseBelnonoMCEventList.eEvents>(ChaseBelnonoMCEventList.eEvents.ke_Slide);
                        }
                    }
                }
            }


        }

    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (GameFlowManager.IsPaused())
        {
            return;
        }
    }
}
