using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The scene's touch hub and its whole-screen input zone. Each frame it reads the fingers (the
/// mouse in the editor), and hands every new touch to the InputControl whose collider lies under it
/// (the nearest, trying cameras last to first). A touch stays with that control until released; it
/// is also given to this controller unless the control has mb_TakeTouch set, and a touch over no
/// control is this controller's. It also keeps the game buttons and touch targets.
/// </summary>
public class InputController : InputControl
{
	public class sAssignedTouch
	{
		private TouchInfo mo_TouchInfo;
		private Camera mo_Camera;

		public sAssignedTouch(TouchInfo ao_TouchInfo, Camera ao_Camera)
		{
			mo_TouchInfo = ao_TouchInfo;
			mo_Camera = ao_Camera;
		}

		public TouchInfo GetTouchInfo()
		{
			return mo_TouchInfo;
		}

		/// <summary>
		/// The camera whose ray hit the control; null for a touch that hit no control.
		/// </summary>
		public Camera GetCamera()
		{
			return mo_Camera;
		}
	}

	public struct sTouchCollision
	{
		public InputControl o_CollidedControl;
		public RaycastHit o_HitInfo;
	}

	/// <summary>
	/// A finger of UnityEngine.Input, found again each frame by its id.
	/// </summary>
	private class FingerTouch : TouchInfo
	{
		private int mi_FingerId;

		public FingerTouch(int ai_FingerId)
		{
			mi_FingerId = ai_FingerId;
		}

		protected override bool Released()
		{
			Touch lo_Touch;
			return FindTouch(out lo_Touch) && lo_Touch.phase == TouchPhase.Ended;
		}

		protected override bool Disappeared()
		{
			Touch lo_Touch;
			return !FindTouch(out lo_Touch) || lo_Touch.phase == TouchPhase.Canceled;
		}

		protected override Vector2 Position()
		{
			Touch lo_Touch;
			FindTouch(out lo_Touch);
			return lo_Touch.position;
		}

		public override int GetId()
		{
			return mi_FingerId;
		}

		private bool FindTouch(out Touch ao_Touch)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				ao_Touch = Input.GetTouch(i);
				if (ao_Touch.fingerId == mi_FingerId)
				{
					return true;
				}
			}
			ao_Touch = new Touch();
			return false;
		}
	}

	private static InputController ms_Instance;
	private static readonly List<sAssignedTouch> sto_NoTouches = new List<sAssignedTouch>();

	private List<TouchInfo> mto_Touches = new List<TouchInfo>();
	private Dictionary<InputControl, List<sAssignedTouch>> mo_AssignedTouches = new Dictionary<InputControl, List<sAssignedTouch>>();
	private Buttons mo_Buttons = new Buttons();
	private TouchTargets mo_TouchTargets = new TouchTargets();
	private Vector2[] mtv2_Axes = new Vector2[(int)eAxis.ke_Count];

	public InputControl.eControlMode CurrentMode { get; }

	public static InputController GetInstance()
	{
		return ms_Instance;
	}

	protected override void Awake()
	{
		base.Awake();
		ms_Instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (ms_Instance == this)
		{
			ms_Instance = null;
		}
	}

	protected override void Update()
	{
		base.Update();
		// Touches released on the previous frame, or gone, are dropped before the new frame is read.
		for (int i = mto_Touches.Count - 1; i >= 0; i--)
		{
			if (!mto_Touches[i].UpdateTouch())
			{
				RemoveTouch(mto_Touches[i]);
			}
		}
		// On a device the mouse only mirrors the first finger, so it is read in the editor alone.
		if (Application.isEditor)
		{
			if (Input.GetMouseButtonDown(0))
			{
				AddTouch(new MouseTouch(0));
			}
		}
		else
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch lo_Touch = Input.GetTouch(i);
				if (lo_Touch.phase == TouchPhase.Began)
				{
					AddTouch(new FingerTouch(lo_Touch.fingerId));
				}
			}
		}
		mo_Buttons.Update();
		mo_TouchTargets.Update();
	}

	public List<TouchInfo> GetTouchList()
	{
		return mto_Touches;
	}

	public List<sAssignedTouch> GetAssignedTouches(InputControl control)
	{
		List<sAssignedTouch> lto_Touches;
		return mo_AssignedTouches.TryGetValue(control, out lto_Touches) ? lto_Touches : sto_NoTouches;
	}

	/// <summary>
	/// Casts the screen point from the camera against the collider bounds of the InputControls in
	/// the scene whose collider is enabled (the test InputControl.IsTouchInZone makes); the nearest
	/// hit fills the collision.
	/// </summary>
	public bool CollideTouchPoint(Vector2 position, Camera camera, ref sTouchCollision collision)
	{
		Ray lo_Ray = camera.ScreenPointToRay(position);
		float lf_Nearest = float.MaxValue;
		bool lb_Hit = false;
		foreach (InputControl lo_Control in FindObjectsOfType(typeof(InputControl)))
		{
			Collider lo_Collider = lo_Control.GetCollider();
			float lf_Distance;
			if (lo_Collider != null && lo_Collider.enabled && lo_Collider.bounds.IntersectRay(lo_Ray, out lf_Distance) && lf_Distance < lf_Nearest)
			{
				lf_Nearest = lf_Distance;
				collision.o_CollidedControl = lo_Control;
				collision.o_HitInfo = new RaycastHit();
				collision.o_HitInfo.point = lo_Ray.GetPoint(lf_Distance);
				lb_Hit = true;
			}
		}
		return lb_Hit;
	}

	/// <summary>
	/// Device tilt along the screen's x axis, in g: about -1 to 1.
	/// </summary>
	public float GetAccelerometerForceX()
	{
		return Input.acceleration.x;
	}

	public void ButtonDown(Buttons.eButtonID button)
	{
		mo_Buttons.ButtonDown(button);
	}

	public void SendTouchTarget(TouchTargets.eTouchTargetID id, Vector3 position)
	{
		mo_TouchTargets.SendTouchTarget(id, position);
	}

	public override void SetAxis(eAxis axis, Vector2 value)
	{
		if (axis != eAxis.ke_None)
		{
			mtv2_Axes[(int)axis] = value;
		}
	}

	/// <summary>
	/// Forgets every touch, button and target, on pause and unpause. Fingers still down are not
	/// picked up again; only new touches count.
	/// </summary>
	public void Reset()
	{
		mto_Touches.Clear();
		mo_AssignedTouches.Clear();
		mo_Buttons.ResetButtons();
		mo_TouchTargets.Reset();
	}

	private void AddTouch(TouchInfo touch)
	{
		touch.UpdateTouch();
		mto_Touches.Add(touch);
		sTouchCollision lo_Collision = new sTouchCollision();
		for (int i = Camera.allCameras.Length - 1; i >= 0; i--)
		{
			Camera lo_Camera = Camera.allCameras[i];
			if (CollideTouchPoint(touch.GetPosition(), lo_Camera, ref lo_Collision))
			{
				AssignTouch(lo_Collision.o_CollidedControl, new sAssignedTouch(touch, lo_Camera));
				if (lo_Collision.o_CollidedControl.mb_TakeTouch)
				{
					return;
				}
				break;
			}
		}
		AssignTouch(this, new sAssignedTouch(touch, null));
	}

	private void AssignTouch(InputControl control, sAssignedTouch assignedTouch)
	{
		List<sAssignedTouch> lto_Touches;
		if (!mo_AssignedTouches.TryGetValue(control, out lto_Touches))
		{
			lto_Touches = new List<sAssignedTouch>();
			mo_AssignedTouches.Add(control, lto_Touches);
		}
		lto_Touches.Add(assignedTouch);
	}

	private void RemoveTouch(TouchInfo touch)
	{
		mto_Touches.Remove(touch);
		foreach (List<sAssignedTouch> lto_Touches in mo_AssignedTouches.Values)
		{
			lto_Touches.RemoveAll(a => a.GetTouchInfo() == touch);
		}
	}
}
