using UnityEngine;
using Xunit;

// The rules the minigames rest on: states run by their machine, touches sorted by the touch hub,
// positions along a track block's spline, and the easing curves.
public class MinigameRulesTests : GameTest
{
	static InputController BuildTouchHub()
	{
		GameObject go = new GameObject("InputController");
		go.SetActive(false);
		InputController hub = go.AddComponent<InputController>();
		hub.mte_ActiveControlModes = new[] { InputControl.eControlMode.ke_Normal };
		go.SetActive(true);
		return hub;
	}

	// The library minigame's runner as its scene holds it: the body, its state machine with its
	// states, its touch controller, and the librarian who hears its steps.
	static ATPMainCharacter BuildRunner(ATPLibrarian librarian)
	{
		GameObject go = new GameObject("MainCharacter");
		go.SetActive(false);
		go.AddComponent<Rigidbody>().useGravity = false;
		ATPMainCharacter runner = go.AddComponent<ATPMainCharacter>();
		runner.MainCharacterAnimator = go.AddComponent<Animator>();
		runner.GameManager = new GameObject("GameManager").AddComponent<ATPGameManager>();
		runner.GameManager.gameObject.SetActive(false);
		runner.GameManager.Librarian = librarian;
		runner.Control = go.AddComponent<ATPMainCharacterControl>();
		runner.Control.ControlledObject = runner;
		runner.Control.mo_StartState = go.AddComponent<ATPMainCharacterState_Idle>();
		go.AddComponent<ATPMainCharacterState_Walk>();
		go.AddComponent<ATPMainCharacterState_Jump>().JumpCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(0.5f, 1f, 0f, 0f), new Keyframe(1f, 0f, 0f, 0f));
		go.AddComponent<ATPMainCharacterState_Caught>();
		go.AddComponent<ATPMainCharacterController_Human>().Control = runner.Control;
		go.SetActive(true);
		return runner;
	}

	[Fact]
	public void SwipesAndTapsMoveTheRunnerThroughItsStates()
	{
		BuildTouchHub();
		ATPLibrarian librarian = new GameObject("Librarian").AddComponent<ATPLibrarian>();
		float noise = 0f;
		librarian.OnSoundEvent += (character, power) => noise += power;
		ATPMainCharacter runner = BuildRunner(librarian);
		ATPMainCharacterControl control = runner.Control;

		StandIn.Frame();
		Assert.Null(control.GetCurrentState());
		StandIn.Frame();
		Assert.IsType<ATPMainCharacterState_Idle>(control.GetCurrentState());

		// Neither a tap, a swipe down nor a swipe left moves it on: the speed stays at its floor.
		StandIn.Touch(400, 240);
		StandIn.RunFrames(4);
		StandIn.Swipe("down");
		StandIn.RunFrames(4);
		StandIn.Swipe("left");
		StandIn.RunFrames(4);
		Assert.IsType<ATPMainCharacterState_Idle>(control.GetCurrentState());
		Assert.Equal(0f, noise);

		// A swipe right speeds it up: it walks, and its steps make noise.
		StandIn.Swipe("right");
		StandIn.RunFrames(4);
		Assert.IsType<ATPMainCharacterState_Walk>(control.GetCurrentState());
		Assert.Same(typeof(ATPMainCharacterState_Idle), control.GetLastState().GetType());
		Assert.True(noise > 0f);

		// A swipe up jumps; being caught then wins at once, and the jump is left cleanly.
		StandIn.Swipe("up");
		StandIn.RunFrames(5);
		Assert.IsType<ATPMainCharacterState_Jump>(control.GetCurrentState());
		Assert.True(runner.MainCharacterAnimator.GetBool("Jump"));
		StandIn.RunFrames(5);
		Assert.True(runner.transform.position.y > 0.5f);

		runner.CatchedBy = librarian;
		StandIn.Frame();
		Assert.IsType<ATPMainCharacterState_Caught>(control.GetCurrentState());
		Assert.IsType<ATPMainCharacterState_Jump>(control.GetLastState());
		Assert.False(runner.MainCharacterAnimator.GetBool("Jump"));
	}

	[Fact]
	public void TouchesAreTappedPressedOrSwipedOnce()
	{
		InputController hub = BuildTouchHub();

		StandIn.Touch(100, 100);
		StandIn.Frame();
		TouchInfo tap = hub.AssignedTouches[0].GetTouchInfo();
		Assert.True(tap.IsPressed() && !tap.IsReleased() && !tap.IsTapped());
		StandIn.Frame();
		Assert.True(!tap.IsPressed() && tap.IsReleased() && tap.IsTapped());
		StandIn.Frame();
		Assert.Empty(hub.AssignedTouches);

		// A slow drag is no swipe; a fast one is reported on one frame only, with its direction.
		StandIn.Drag(300, 200, 400, 200);
		bool swiped = false;
		for (int i = 0; i < 8; i++)
		{
			StandIn.Frame();
			swiped |= hub.AssignedTouches.Count > 0 && hub.AssignedTouches[0].GetTouchInfo().IsSwiped();
		}
		Assert.False(swiped);

		StandIn.Drag(400, 400, 400, 100);
		StandIn.Frame();
		TouchInfo swipe = hub.AssignedTouches[0].GetTouchInfo();
		int swipedFrames = 0;
		for (int i = 0; i < 7; i++)
		{
			StandIn.Frame();
			if (swipe.IsSwiped())
			{
				swipedFrames++;
				Assert.Equal(270f, VectorTools.GetAbsoluteAngle(swipe.GetSwipeDirection()), 1);
			}
		}
		Assert.Equal(1, swipedFrames);
		Assert.True(swipe.WasSwiped() && swipe.IsReleased() && !swipe.IsTapped());
	}

	[Fact]
	public void ATouchGoesToTheControlUnderIt()
	{
		InputController hub = BuildTouchHub();
		GameObject eye = new GameObject("Camera");
		eye.AddComponent<Camera>();
		eye.transform.position = new Vector3(0f, 0f, -10f);
		GameObject zone = new GameObject("Zone");
		zone.SetActive(false);
		zone.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		InputControl control = zone.AddComponent<InputControl>();
		control.mte_ActiveControlModes = new InputControl.eControlMode[0];
		control.mb_TakeTouch = true;
		zone.SetActive(true);

		StandIn.Touch(400, 240);
		StandIn.Touch(20, 20);
		StandIn.Frame();
		Assert.Single(control.AssignedTouches);
		Assert.Equal(new Vector2(400, 240), control.AssignedTouches[0].GetTouchInfo().GetPosition());
		Assert.Same(eye.GetComponent<Camera>(), control.AssignedTouches[0].GetCamera());
		Assert.Equal(new Vector2(20, 20), Assert.Single(hub.AssignedTouches).GetTouchInfo().GetPosition());

		// A control that does not take its touch shares it with the hub.
		StandIn.RunFrames(2);
		control.mb_TakeTouch = false;
		StandIn.Touch(400, 240);
		StandIn.Frame();
		Assert.Single(control.AssignedTouches);
		Assert.Single(hub.AssignedTouches);
	}

	// A block turned a quarter about y and moved, with a path of two legs of 10 on its child.
	static SplineFrom3DPoint BuildBlock(Vector3 position, out PathComponent path)
	{
		GameObject block = new GameObject("Block");
		GameObject child = new GameObject("Spline");
		child.transform.parent = block.transform;
		block.transform.position = position;
		block.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		SplineFrom3DPoint spline = child.AddComponent<SplineFrom3DPoint>();
		spline.CurvePoint = new[] { Vector3.zero, new Vector3(0f, 0f, 10f), new Vector3(10f, 0f, 10f) };
		spline.SplineTypeMask = (int)SplineType.eMainCharacter;
		path = block.AddComponent<PathComponent>();
		return spline;
	}

	static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);

	[Fact]
	public void AFollowerOnAMovedBlockIsPlacedAndFoundAlongItsSpline()
	{
		PathComponent path;
		SplineFrom3DPoint spline = BuildBlock(new Vector3(5f, 0f, 5f), out path);
		SplineFollowerData follower = new SplineFollowerData();
		follower.SetPath(path);
		follower.SplineType = SplineType.eMainCharacter;
		follower.SplineDistance = 15f;

		Assert.Equal(20f, spline.GetMaxSplineDistance(), 4);
		Vector3 at = follower.GetCurrentPosition();
		Near(new Vector3(15f, 0f, 0f), at);
		Near(spline.GetSplinePosition(15f), spline.GetSplinePosition(5f, true));
		Near(spline.CurvePoint[0], spline.GetSplinePosition(-3f));
		Near(spline.EndPoint, spline.GetSplinePosition(25f));

		float sqrMin = float.MaxValue;
		Vector3 nearest = Vector3.zero;
		Assert.Equal(15f, spline.CompareDistanceOfNearestPosition(at + Vector3.up, ref sqrMin, ref nearest), 3);
		Assert.Equal(1f, sqrMin, 3);
		Near(at, nearest);

		// A second block farther away keeps the nearest found so far.
		PathComponent farPath;
		SplineFrom3DPoint far = BuildBlock(new Vector3(50f, 0f, 50f), out farPath);
		Assert.Equal(-1f, far.CompareDistanceOfNearestPosition(at + Vector3.up, ref sqrMin, ref nearest));
		Assert.Equal(1f, sqrMin, 3);
		Near(at, nearest);
	}

	[Fact]
	public void EasingCurvesStartAtTheStartAndEndAtTheChange()
	{
		foreach (System.Func<float, float, float, float, float> ease in new System.Func<float, float, float, float, float>[] { Equations.EaseNone, Equations.EaseOutQuad, Equations.EaseInOutQuad })
		{
			Assert.Equal(2f, ease(0f, 2f, 6f, 0.5f), 4);
			Assert.Equal(8f, ease(0.5f, 2f, 6f, 0.5f), 4);
		}
		Assert.Equal(6.5f, Equations.EaseOutQuad(0.25f, 2f, 6f, 0.5f), 4);
		Assert.Equal(5f, Equations.EaseInOutQuad(0.25f, 2f, 6f, 0.5f), 4);
		Assert.Equal(2.75f, Equations.EaseInOutQuad(0.125f, 2f, 6f, 0.5f), 4);
		// Flat at the end: the last step of a decelerating move is the smallest.
		Assert.True(Equations.EaseOutQuad(0.5f, 2f, 6f, 0.5f) - Equations.EaseOutQuad(0.49f, 2f, 6f, 0.5f) < 0.01f);
	}
}
