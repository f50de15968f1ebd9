using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Toxicity Challenge: the runner on its five lanes, from GameManager.StartGame to the end of the run.
public class ToxicityChallengeTests : GameTest
{
	const string Scene = "ToxicityChallenge_GameplaySetup";

	static ToxicityChallengeMCControl Control => Find<ToxicityChallengeMCControl>();
	static ToxicityChallengeMC MC => Control.ControlledObject;
	static GameManager Manager => ManagerSingleton<GameManager>.Instance;
	static State Current => Control.GetCurrentState();

	// As GameSetupMenu.StartGame does once MainMenu's Toxicity Challenge button has chosen the
	// minigame; then the loading screen's second, the load and the runner's first frames.
	static void StartRun()
	{
		GameManager.CurrentMinigame = GameManager.Minigame.ToxicityChallenge;
		GameManager.StartGame();
		Play("frames 40");
		Assert.Equal(Scene, Application.loadedLevelName);
		Assert.IsType<ToxicityChallengeMCState_Run>(Current);
	}

	// What an urchin patch on the track sends while the runner is in it.
	static void HitUrchin()
	{
		MC.po_EventReceiver.SendEvent(ToxicityChallengeMCEventList.eEvents.ke_HitUrchin);
		Play("frames 2");
	}

	// Down, up, and the frame the runner's state reads it in.
	static void Tap()
	{
		Play("touch 400 240", "frames 3");
	}

	[Fact]
	public void TheArrowKeyAndASwipeChangeLane()
	{
		StartRun();
		Play("key RightArrow", "frames 20");
		Assert.Equal(ToxicityChallengeMCController.eLanes.ke_Lane4, Control.pe_CurrentLane);
		Assert.Equal(2f, MC.GetPosition().x, 2);
		Play("swipe left", "frames 20");
		Assert.Equal(ToxicityChallengeMCController.eLanes.ke_Lane3, Control.pe_CurrentLane);
		Assert.Equal(0f, MC.GetPosition().x, 2);
	}

	[Fact]
	public void AJumpLandsBackOnTheTrack()
	{
		StartRun();
		Play("swipe up", "frames 20");
		Assert.IsType<ToxicityChallengeMCState_Jump>(Current);
		Assert.True(MC.GetPosition().y > 3f);
		Play("seconds 2");
		Assert.IsType<ToxicityChallengeMCState_Run>(Current);
		Assert.True(MC.IsGrounded());
		Assert.Equal(1f, MC.GetPosition().y, 2);
	}

	[Fact]
	public void ARunDrivenIntoTheUrchinsLoses()
	{
		StartRun();
		Play("key LeftArrow", "seconds 6");
		Assert.IsType<ToxicityChallengeMCState_Death>(Current);
		Assert.True(Manager.IsGameEnd);
		Assert.False(GameManager.IsMinigameSuccess);
	}

	[Fact]
	public void ARunThatShakesOffItsUrchinsPassesTheZonesAndWins()
	{
		StartRun();
		for (int i = 0; i < 600 && !Manager.IsGameEnd; i++)
			Tap();
		Assert.True(Manager.IsGameEnd);
		Assert.True(GameManager.IsMinigameSuccess);
		Assert.Equal("0", GameObject.Find("TilesLeft").GetComponent<UILabel>().text);
	}

	// Each frame the runner is put at the start of the block that calls the next one, so each frame
	// spawns one: ten spawns a zone, of big path blocks, then medium, then small; the tenth of a zone
	// reloads the count, the thirtieth ends the run as a win, and the count goes on below 0.
	[Fact]
	public void EachZoneIsTenSpawnsAndTheThirtiethWins()
	{
		StartRun();
		string[] kinds = { "TCBlock_Big", "TCBlock_Medium", "TCBlock_Small" };
		for (int spawn = 0; spawn < 31; )
		{
			List<PathComponent> blocks = TrackGenerator.Instance.PathElementsObjects;
			MC.SetPosition(blocks[4].transform.position + Vector3.up);
			MC.po_SplineFollowerData.SetPath(blocks[4]);
			MC.po_SplineFollowerData.SplineDistance = 0f;
			Play("frames 1");
			string newest = blocks[blocks.Count - 1].name;
			spawn = int.Parse(newest.Split('-')[0]) - 9;
			int tiles = spawn >= 30 ? 30 - spawn : spawn % 10 == 0 ? 10 : 10 - spawn % 10;
			Assert.Equal(tiles.ToString(), GameObject.Find("TilesLeft").GetComponent<UILabel>().text);
			Assert.EndsWith(kinds[(Mathf.Min(spawn, 30) - 1) / 10], newest);
			Assert.Equal(spawn >= 30, Manager.IsGameEnd);
		}
		Assert.True(GameManager.IsMinigameSuccess);
	}

	// Each hit adds an urchin and hurts; three do not kill by themselves, a hit while carrying three
	// does (Death is tried before Hurt), and 0.75 s later the run is lost.
	[Fact]
	public void AHitKillsOnlyWhileCarryingThreeUrchins()
	{
		StartRun();
		for (int urchins = 1; urchins <= 3; urchins++)
		{
			HitUrchin();
			Assert.IsType<ToxicityChallengeMCState_Hurt>(Current);
			Assert.Equal(urchins, MC.pi_CurrentNumUrchins);
			Play("seconds 1");
			Assert.IsType<ToxicityChallengeMCState_Run>(Current);
		}
		HitUrchin();
		Assert.IsType<ToxicityChallengeMCState_Death>(Current);
		Assert.False(Manager.IsGameEnd);
		Play("seconds 0.8");
		Assert.True(Manager.IsGameEnd);
		Assert.False(GameManager.IsMinigameSuccess);
	}

	// Eight taps shake one urchin off, the newest first; taps count while hurt, running and sliding.
	[Fact]
	public void EightTapsShakeOffAnUrchin()
	{
		StartRun();
		HitUrchin();
		Play("seconds 1");
		HitUrchin();
		TCUrchinOnMC top = MC.pto_Urchins[1];
		for (int i = 0; i < 3; i++)
			Tap();
		Play("seconds 1", "swipe down", "frames 4");
		Assert.IsType<ToxicityChallengeMCState_Slide>(Current);
		for (int i = 0; i < 4; i++)
			Tap();
		Assert.Equal(7, top.pi_NumPokes);
		Assert.Equal(2, MC.pi_CurrentNumUrchins);
		Play("seconds 0.1");
		Assert.Equal(1.875f, top.transform.localScale.x, 3);
		Tap();
		Assert.Equal(1, MC.pi_CurrentNumUrchins);
		Assert.False(top.gameObject.activeSelf);
		Assert.Equal(0, top.pi_NumPokes);
		Assert.Equal(1f, top.transform.localScale.x);
		Assert.Equal(0, MC.pto_Urchins[0].pi_NumPokes);
	}

	// A slide lasts 0.75 s on the low capsule, a jump until the runner is on the ground again; each
	// gives back the 7.5 of speed it added.
	[Fact]
	public void ASlideEndsAfterItsTimeAndAJumpOnTheGround()
	{
		StartRun();
		Play("swipe down");
		int frames = 0;
		while (!(Current is ToxicityChallengeMCState_Slide))
			Play("frames 1");
		float speed = MC.RunSpeed - 7.5f;
		Assert.Equal("ColliderSlide", MC.Collider.name);
		for (; Current is ToxicityChallengeMCState_Slide; frames++)
			Play("frames 1");
		Assert.Equal(23, frames);
		Assert.IsType<ToxicityChallengeMCState_Run>(Current);
		Assert.Equal("ColliderNormal", MC.Collider.name);
		Assert.Equal(speed, MC.RunSpeed);

		Play("swipe up");
		while (!(Current is ToxicityChallengeMCState_Jump))
			Play("frames 1");
		speed = MC.RunSpeed - 7.5f;
		Play("seconds 0.3");
		bool grounded = true;
		while (Current is ToxicityChallengeMCState_Jump)
		{
			grounded = MC.IsGrounded();
			Play("frames 1");
		}
		Assert.False(grounded);
		Assert.True(MC.IsGrounded());
		Assert.IsType<ToxicityChallengeMCState_Idle>(Current);
		Assert.Equal(speed, MC.RunSpeed);
		Play("frames 1");
		Assert.IsType<ToxicityChallengeMCState_Run>(Current);
	}

	// Left, right and left again within a lane change, on the edge lane: the runner ends on the lane
	// it counts as its own, and the next change still goes.
	[Fact]
	public void AQuickLeftRightLeftOnTheEdgeLeavesTheRunnerOnItsLane()
	{
		StartRun();
		Play("key LeftArrow", "frames 30", "key LeftArrow", "frames 1", "key RightArrow", "frames 1", "key LeftArrow", "frames 30");
		Assert.Equal(ToxicityChallengeMCController.eLanes.ke_Lane1, Control.pe_CurrentLane);
		Assert.Equal(-4f, MC.GetPosition().x, 2);
		Play("key RightArrow", "frames 30");
		Assert.Equal(-2f, MC.GetPosition().x, 2);
	}
}
