using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Avoid The Parent, started as the game setup screen starts it: the library is built, the
// librarian listens, the player is heard, thrown out or reaches the exit.
public class AvoidTheParentTests : GameTest
{
	ATPGameManager Manager;

	// MainMenu.AvoidTheParent picks the minigame, GameSetupMenu.StartGame starts it; the loading
	// screen then loads the level.
	void StartLevel()
	{
		GameManager.CurrentMinigame = GameManager.Minigame.AvoidTheParent;
		GameManager.StartGame();
		Play("seconds 2");
		Assert.Equal("AvoidTheParent", Application.loadedLevelName);
		Manager = Find<ATPGameManager>();
	}

	ATPMainCharacter MainCharacter => Manager.MainCharacter;
	float Ratio(ATPCharacter character) => Manager.Librarian.GetSuspect(character).DetectedRatio;
	bool InLevel => Application.loadedLevelName == "AvoidTheParent";

	// Plays until the level ends or the time is up, as a player keeping the speed between low and
	// high: a drag to the right whenever the character has slowed below low.
	void RunKeeping(float low, float high, float seconds, System.Func<bool> until = null)
	{
		for (int i = 0; i < seconds * 3 && InLevel && (until == null || !until()); i++)
		{
			float speed = MainCharacter.Control.SideSpeed;
			if (speed < low)
				Play($"drag 100 240 {100 + (high - speed) * Screen.width / (MainCharacter.Control.MaxSpeed * 1.5f):0} 240");
			Play("frames 10");
		}
	}

	// The scene the end screen's return button asked for (a loading screen then loads it).
	static string SceneAskedFor() => (string)typeof(GameFlowManager).GetField("msz_SceneToLoad", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

	[Fact]
	public void AWalkKeptSlowReachesTheExitAndTheEndScreenReturnsToTheMenu()
	{
		StartLevel();
		RunKeeping(2.5f, 3f, 120);
		Assert.Equal("TempYouWin", Application.loadedLevelName);
		Play("click TempYouWin ReturnToMenu");
		Assert.Equal("MainMenu", SceneAskedFor());
	}

	// The HUD's buttons: Retry puts the character back at the start, unheard; Main menu leaves.
	[Fact]
	public void TheHudRetriesTheRunAndLeavesForTheMainMenu()
	{
		StartLevel();
		Vector3 start = MainCharacter.transform.position;
		RunKeeping(5.5f, 6f, 5);
		Assert.True(MainCharacter.transform.position.x > start.x + 5f && Ratio(MainCharacter) > 0.2f);
		Play("click HUD RetryClicked");
		Assert.Equal(start, MainCharacter.transform.position);
		Assert.Equal(0f, Ratio(MainCharacter));
		// A new game builds the library again, of new floor pieces only.
		Play("click HUD NewGameClicked");
		Assert.Equal(Manager.PathCount, Manager.Floors.Count);
		Play("click HUD MainMenuClicked");
		Assert.Equal("MainMenu", SceneAskedFor());
	}

	[Fact]
	public void ASprintIsHeardAndTheLibrarianThrowsThePlayerOut()
	{
		StartLevel();
		RunKeeping(5.5f, 6f, 5);
		float loud = Ratio(MainCharacter);
		Assert.True(loud > 0.2f);
		// Let go: the character slows down to a stop and the librarian forgets.
		Play("seconds 6");
		Assert.True(Ratio(MainCharacter) < loud - 0.3f);
		RunKeeping(5.5f, 6f, 60);
		Assert.Equal("TempYouLose", Application.loadedLevelName);
		Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
		Play("click TempYouLose ReturnToMenu");
		Assert.Equal("MainMenu", SceneAskedFor());
	}

	[Fact]
	public void ATappedStudentIsThrownOutInsteadOfTheNoisyPlayerAndStaysOut()
	{
		StartLevel();
		RunKeeping(5.5f, 6f, 30, () => Ratio(MainCharacter) > 0.6f);
		float heard = Ratio(MainCharacter);
		Camera view = Manager.MainCamera.camera;
		ATPStudent decoy = Manager.Students.Where(s => s.gameObject.activeInHierarchy)
			.OrderBy(s => Mathf.Abs(s.transform.position.x - view.transform.position.x)).First();
		Vector3 onScreen = view.WorldToScreenPoint(decoy.Input.GetCollider().bounds.center);
		Play($"touch {onScreen.x:0} {onScreen.y:0}", "frames 3");
		Assert.Same(decoy, Manager.Librarian.CharacterToThrowOut);
		for (int i = 0; i < 30 && !decoy.Killed; i++)
			Play("frames 10");
		Assert.True(decoy.Killed);
		Assert.False(MainCharacter.Killed);
		Assert.True(Ratio(MainCharacter) < heard - 0.3f);
		Play("seconds 2");
		Assert.False(decoy.gameObject.activeSelf);
	}

	[Fact]
	public void SuspicionStaysBetweenItsFloorAndOneAndDecays()
	{
		ATPSuspect suspect = new ATPSuspect(null);
		suspect.DetectedRatio = 1.5f;
		Assert.Equal(1f, suspect.DetectedRatio);
		suspect.DetectedRatio = 0.1f;
		suspect.DetectedRatioFloor = 0.3f;
		Assert.Equal(0.3f, suspect.DetectedRatio);
		suspect.DetectedRatio = 0f;
		Assert.Equal(0.3f, suspect.DetectedRatio);

		StartLevel();
		ATPStudent student = Manager.Students[0];
		Manager.Librarian.GetSuspect(student).DetectedRatio = 0.5f;
		float floor = Manager.Librarian.GetSuspect(MainCharacter).DetectedRatioFloor;
		Play("seconds 1");
		// 0.2 a second for everyone; the floor of a player standing still creeps up 0.0166 a second.
		Assert.InRange(Ratio(student), 0.299f, 0.301f);
		Assert.Equal(0f, Manager.Librarian.GetSuspect(student).DetectedRatioFloor);
		float standing = Manager.Librarian.GetSuspect(MainCharacter).DetectedRatioFloor;
		Assert.InRange(standing - floor, 0.0165f, 0.0167f);
		Assert.Equal(standing, Ratio(MainCharacter));

		// Noise counts times every multiplier the character carries.
		MainCharacter.AddMultiplier(Manager.gameObject, 2f);
		MainCharacter.AddMultiplier(student.gameObject, 1.5f);
		Manager.SoundEvent(MainCharacter, 0.1f);
		Assert.InRange(Ratio(MainCharacter) - standing, 0.2999f, 0.3001f);
		MainCharacter.RemoveMultiplier(Manager.gameObject);
		Manager.SoundEvent(MainCharacter, 0.1f);
		Assert.InRange(Ratio(MainCharacter) - standing, 0.4499f, 0.4501f);
	}

	[Fact]
	public void OnlyFullSuspicionIsThrownOutTheFirstRegisteredFirstAndUnheardMeanwhile()
	{
		StartLevel();
		ATPLibrarian librarian = Manager.Librarian;
		ATPStudent student = Manager.Students[0];
		librarian.GetSuspect(student).DetectedRatio = 0.999f;
		Play("frames 1");
		Assert.IsType<ATPLibrarianState_Search>(librarian.Control.GetCurrentState());
		Assert.Null(librarian.CharacterToThrowOut);

		librarian.GetSuspect(student).DetectedRatio = 1f;
		librarian.GetSuspect(MainCharacter).DetectedRatio = 1f;
		Play("frames 1");
		Assert.IsType<ATPLibrarianState_ThrowOut>(librarian.Control.GetCurrentState());
		Assert.Same(MainCharacter, librarian.CharacterToThrowOut);
		float before = Ratio(student);
		Manager.SoundEvent(student, 0.5f);
		Assert.Equal(before, Ratio(student));
	}

	[Fact]
	public void DragSpeedIsClampedAndDecaysOnceTheFingerIsOff()
	{
		StartLevel();
		ATPMainCharacterControl control = MainCharacter.Control;
		Play("drag 400 240 0 240", "frames 8");
		Assert.Equal(0f, control.SideSpeed);
		// A full screen adds 1.5 x MaxSpeed: 9, clamped to 6.
		Play("drag 0 240 800 240", "frames 8");
		Assert.Equal(control.MaxSpeed, control.SideSpeed);
		Assert.Equal(control.SideSpeed, MainCharacter.rigidbody.velocity.x);
		Play("seconds 1");
		Assert.InRange(control.SideSpeed, control.MaxSpeed - 1.6f, control.MaxSpeed - 1.4f);
		Assert.Equal(control.SideSpeed, MainCharacter.rigidbody.velocity.x);
	}

	[Fact]
	public void TheLibraryIsBuiltOfFloorPiecesEndingAtTheExitWithStudentsOnDistinctDesks()
	{
		StartLevel();
		var floors = Manager.FloorGenerator.PathElementsObjects;
		Assert.Equal(Manager.PathCount, floors.Count);
		Assert.Equal(new[] { 0f, 39f, 78f, 117f, 156f }, floors.Select(f => (float)System.Math.Round(f.transform.position.x)));
		Assert.Equal(new[] { false, false, false, false, true }, floors.Select(f => f.GetComponentInChildren<EndLevelZone>() != null));
		Assert.Single(Manager.BackGroundGenerator.PathElementsObjects);

		var desks = Manager.Floors.SelectMany(f => f.StudentSlots).Select(s => s.Position).ToList();
		var seated = Manager.Students.Select(s => s.OriginalStartPosition).ToList();
		Assert.Equal(Manager.StudentCount, seated.Distinct().Count());
		Assert.All(seated, p => Assert.Contains(p, desks));
		Assert.Equal(new ATPCharacter[] { MainCharacter }.Concat(Manager.Students), Manager.Librarian.Suspects.Keys);

		Assert.NotEmpty(Manager.Obstacles);
		Assert.All(Manager.Obstacles, o => Assert.InRange(o.transform.position.x, 0f, 195f));
		// Only what is near the camera is live.
		float cameraX = Manager.MainCamera.transform.position.x;
		Assert.All(Manager.Students, s => Assert.Equal(Mathf.Abs(s.transform.position.x - cameraX) < 14f, s.gameObject.activeSelf));
		Assert.Equal(new Vector3(0, -20, 0), Physics.gravity);
	}
}
