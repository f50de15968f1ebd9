/*
 * Covers the game's small utilities: the two timer classes, bit masks, flags, weighted random
 * picks, the resizable int grid, angle and quaternion conversion, DPI sizing and the frame-rate
 * label. Each test builds its own objects, and the last two also build GameObjects and run frames.
 */
using UnityEngine;
using Xunit;

// The small rules the game rests on: timers, masks, flags, weighted picks, grids, angles.
public class ToolsTests
{
	public ToolsTests()
	{
		// xUnit makes a new instance for each test, so StandIn.Reset runs before every one of
		// them.
		StandIn.Reset();
	}

	[Fact]
	public void GameTimerKeepsTheRemainderOnlyWhenItRestartsItself()
	{
		var repeating = new GameTimer(2f);
		Assert.False(repeating.UpdateTimer(1.5f));
		// 1.5 + 1 = 2.5 passes the 2 s duration, so the restart keeps the 0.5 over.
		Assert.True(repeating.UpdateTimer(1f));
		Assert.Equal(0.5f, repeating.GetCurrentTime(), 4);

		var oneShot = new GameTimer(2f, false);
		// A one-shot timer overshooting to 2.5 holds at its end, so even a zero update still
		// reports done and the ratio stays capped at 1.
		oneShot.UpdateTimer(2.5f);
		Assert.True(oneShot.UpdateTimer(0f));
		Assert.Equal(1f, oneShot.GetCurrentRatio());
	}

	[Fact]
	public void TransitionTimerStartsFinishedOnlyWhenAskedAndNeverWraps()
	{
		Assert.Equal(1f, new GameTimer(duration: 1f, initialTimeAtMax: true).GetCurrentRatio());
		var transition = new GameTimer(duration: 1f, initialTimeAtMax: false);
		Assert.Equal(0f, transition.GetCurrentRatio());
		// 1.5 s on a 1 s transition leaves the ratio at 1, not 0.5.
		transition.UpdateTimer(1.5f);
		Assert.Equal(1f, transition.GetCurrentRatio());
	}

	[Fact]
	public void TimerReportsAThresholdOnceAndCapsAddedTime()
	{
		var timer = new Timer(3f);
		// The threshold is on time left: 3 - 0.9 = 2.1 is still above 2, 1.9 after the next update
		// crosses it, and 1.7 after that no longer counts.
		timer.Update(0.9f);
		Assert.False(timer.JustPassed(2f));
		timer.Update(0.2f);
		Assert.True(timer.JustPassed(2f));
		timer.Update(0.2f);
		Assert.False(timer.JustPassed(2f));
		// Added time is capped at the 3 s duration.
		timer.AddTime(10f);
		Assert.Equal(3f, timer.GetTimeLeft());
		timer.Update(5f);
		Assert.True(timer.IsDone());
	}

	[Fact]
	public void MasksTestSharedAndContainedBits()
	{
		// 6 (110) and 3 (011) share bit 1, while 4 (100) shares none; TestMask needs every bit of
		// 5 (101), which 7 has and 6 lacks.
		Assert.True(6.MaskOverlap(3));
		Assert.False(4.MaskOverlap(3));
		Assert.True(7.TestMask(5));
		Assert.False(6.TestMask(5));
		Assert.True(0.TestMask(0));
	}

	[Fact]
	public void FlagsMergeOrReplaceAndClear()
	{
		var a = new Flags();
		a.SetFlag(3);
		var b = new Flags();
		b.SetFlag(1);
		a.SetFlags(b);
		Assert.True(a.GetFlag(3) && a.GetFlag(1));
		a.ClearFlag(3);
		Assert.False(a.GetFlag(3));
		// A raw uint replaces all flags: 4 sets only bit 2, so flag 1 goes.
		a.SetFlags(4u);
		Assert.True(a.GetFlag(2));
		Assert.False(a.GetFlag(1));
	}

	[Fact]
	public void WeightedPickNeverReturnsAZeroWeight()
	{
		var first = new GameObject("first").transform;
		var second = new GameObject("second").transform;
		var groups = new[]
		{
			new ProbabilityGroup { mo_Object = first, mf_Probability = 0f },
			new ProbabilityGroup { mo_Object = second, mf_Probability = 1f },
			new ProbabilityGroup { mo_Object = first, mf_Probability = 0f },
		};
		// Fifty draws, with zero weights both before and after the one weighted entry.
		for (int i = 0; i < 50; i++)
			Assert.Same(second, ProbabilityGroup.GetRandomObject(groups));
	}

	[Fact]
	public void GridKeepsItsCellsWhenResizedAndRejectsOutsideCells()
	{
		var grid = new Array2DInt();
		grid.UpdateArray(2, 2);
		grid[1, 1] = 7;
		grid[1, 0] = 3;
		// Widening 2x2 to 3x2 keeps old cells, and new cells start at 0.
		grid.UpdateArray(3, 2);
		Assert.Equal(7, grid[1, 1]);
		Assert.Equal(3, grid[1, 0]);
		Assert.Equal(0, grid[2, 1]);
		Assert.Throws<System.IndexOutOfRangeException>(() => grid[3, 0]);
	}

	[Fact]
	public void AnglesNormalizeAndSurviveTheQuaternionRoundTrip()
	{
		// -30 wraps to 330, and 725 - 720 = 5.
		Assert.Equal(330f, QuaternionTools.NormalizeAngle(-30f));
		Assert.Equal(5f, QuaternionTools.NormalizeAngle(725f));
		Vector3 angles = QuaternionTools.QuaternionToVector3(QuaternionTools.Vector3ToQuaternion(new Vector3(20f, 70f, 10f)));
		Assert.Equal(20f, angles.x, 2);
		Assert.Equal(70f, angles.y, 2);
		Assert.Equal(10f, angles.z, 2);
		Quaternion rotation = Quaternion.Euler(10f, 40f, 0f);
		Quaternion fromMatrix = QuaternionTools.QuaternionFromMatrix(Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one));
		// q and -q are the same rotation, so only the dot product's size is checked.
		Assert.True(Mathf.Abs(Quaternion.Dot(rotation, fromMatrix)) > 0.9999996f);
	}

	// Sizes on the screen by its DPI (240 on the stand-in phone), and by a DPI set later.
	[Fact]
	public void SizesConvertByTheScreensDpiAndByADpiSetLater()
	{
		DeviceManager device = new GameObject("DeviceManager").AddComponent<DeviceManager>();
		// 480 px / 240 dpi = 2 in; later 260 / 130 = 2 in, which is 5.08 cm at 2.54 cm per inch.
		Assert.Equal(2f, device.GetInches(480f), 4);
		device.Dpi = 130f;
		Assert.Equal(2f, device.GetInches(260f), 4);
		Assert.Equal(5.08f, device.GetCentimeters(260f), 4);
	}

	// The frame rate over each half second, in green above 25, yellow above 10, red at 10 or less.
	[Fact]
	public void FrameRateShowsGreenAbove25YellowUpTo25AndRedUpTo10()
	{
		GameObject go = new GameObject("FPS");
		go.AddComponent<MeshRenderer>();
		TextMesh text = go.AddComponent<TextMesh>();
		FPS fps = go.AddComponent<FPS>();
		// Sixteen frames at 30 fps are about 0.53 s, just past the half-second interval.
		StandIn.RunFrames(16);
		Assert.Equal("30.00 FPS", text.text);
		Assert.Equal(Color.green, text.renderer.material.color);
		// One frame at 30 completes an interval whose frames so far averaged to the rate wanted.
		foreach ((float rate, Color colour) in new[] { (25f, Color.yellow), (10f, Color.red) })
		{
			// For 25, accum is -5 and one frame adds 30, giving 25 over one frame; 25 is not above
			// 25, so the label turns yellow.
			Scenes.Inspector.Set(fps, "accum", rate - 30f);
			Scenes.Inspector.Set(fps, "frames", 0);
			Scenes.Inspector.Set(fps, "timeleft", 0f);
			StandIn.Frame();
			Assert.Equal(rate.ToString("F2") + " FPS", text.text);
			Assert.Equal(colour, text.renderer.material.color);
		}
	}
}
