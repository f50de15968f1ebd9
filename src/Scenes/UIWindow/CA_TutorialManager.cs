using System.Collections.Generic;
using UnityEngine;

namespace Scenes.UIWindow
{
	/// <summary>
	/// The tutorial's windows (blank art). The zones of the tutorial blocks open TutorialJump,
	/// TutorialSlide and TutorialCatch; the game opens the others. A window that pauses waits for its
	/// gesture and then plays it for the runner; TutorialComplete waits for a tap and goes on to
	/// stage 1.
	/// </summary>
	public static class CA_TutorialManager
	{
		public static Object Build()
		{
			GameObject root = new GameObject("CA_TutorialManager");
			List<global::UIWindow> windows = new List<global::UIWindow>
			{
				Screen(root, "TutorialJump", GestureType.SwipeUp, GameFlowCommand.SwipeUp),
				Screen(root, "TutorialSlide", GestureType.SwipeDown, GameFlowCommand.SwipeDown),
				Screen(root, "TutorialCatch", GestureType.None, null, GameFlowCommand.CancelMoveBelnonoOutScreen, GameFlowCommand.MoveBelnonoNearMC),
				Screen(root, "TapToRide", GestureType.TapOnScreen, GameFlowCommand.GrabBelnono),
				Screen(root, "TapLeft", GestureType.TapOnLeftScreen, GameFlowCommand.TapLeft),
				Screen(root, "TapRight", GestureType.TapOnRightScreen, GameFlowCommand.TapRight),
				Screen(root, "Riding", GestureType.None, null),
				Screen(root, "TutorialComplete", GestureType.TapOnScreen, null),
			};
			Inspector.Set(windows[3], "_tutorialCommandsExit", new List<GameFlowCommand> { GameFlowCommand.CancelMoveBelnonoNearMC });
			Inspector.Set(windows[7], "_enableTimerToClose", false);
			Inspector.Set(windows[7], "_tutorialCommandsExit", new List<GameFlowCommand> { GameFlowCommand.TutorialComplete });
			global::CA_TutorialManager manager = Inspector.Add<global::CA_TutorialManager>(root,
				"_windowList", windows,
				"_tapToRideWindow", windows[3],
				"_startTapingLeftWindow", windows[4],
				"_startTapingRightWindow", windows[5],
				"_startRideWindow", windows[6],
				"_tutorialCompleteWindow", windows[7],
				"_tutorialCommandOnStart", new List<GameFlowCommand> { GameFlowCommand.HideGameTimeSlider });
			manager.IsTheSingleton = false;
			manager.StartWindow = string.Empty;
			return root;
		}

		/// <summary>
		/// A window that, given a gesture, pauses the game until the player makes it and then runs the
		/// unpause command; without one it shows for two seconds, running its enter commands.
		/// </summary>
		static TutorialScreen Screen(GameObject root, string name, GestureType gesture, GameFlowCommand? onGesture, params GameFlowCommand[] onEnter)
		{
			TutorialScreen screen = Inspector.Child(root, name).AddComponent<TutorialScreen>();
			Inspector.Set(screen, "_gestureType", gesture);
			Inspector.Set(screen, "_tutorialCommandsEnter", new List<GameFlowCommand>(onEnter));
			if (onGesture != null)
			{
				Inspector.Set(screen, "_pauseGame", true);
				Inspector.Set(screen, "_disableTimerToUnpause", true);
				Inspector.Set(screen, "_tutorialCommandsOnUnpause", new List<GameFlowCommand> { onGesture.Value });
			}
			return screen;
		}
	}
}
