using System.Collections.Generic;
using UnityEngine;

namespace Scenes.ToxicityChallenge
{
	/// <summary>
	/// What the track blocks share: a straight block of Length along z with its in point at the root,
	/// the five lane splines 2 apart (lane 3 in the middle, lane 1 on the left), a floor under the
	/// middle floorLanes lanes, and urchin patches (triggers sending ke_HitUrchin) three quarters
	/// along the lanes numbered 1 to 5 in urchinLanes.
	/// </summary>
	static class TCBlock
	{
		public const float Length = 20f, LaneWidth = 2f;

		internal static GameObject Make(string name, int floorLanes, int envIn, int envOut, params int[] urchinLanes)
		{
			GameObject go = new GameObject(name);
			PathComponent path = go.AddComponent<PathComponent>();
			path.PathInInfo = new PathInOutInfo { EnvType = envIn };
			path.PathOutInfo = new PathInOutInfo { EnvType = envOut, LocalPosition = new Vector3(0f, 0f, Length) };
			Inspector.Set(path, "_levels", new List<int> { 0 });

			BoxCollider floor = Inspector.Child(go, "Floor").AddComponent<BoxCollider>();
			floor.center = new Vector3(0f, -0.5f, Length / 2f);
			floor.size = new Vector3(floorLanes * LaneWidth, 1f, Length);

			for (int lane = 1; lane <= 5; lane++)
			{
				SplineFrom3DPoint spline = Inspector.Child(go, "Lane" + lane).AddComponent<SplineFrom3DPoint>();
				spline.SplineTypeMask = (int)SplineType.eToxicityChallengeLane_01 << (lane - 1);
				spline.CurvePoint = new[] { new Vector3(X(lane), 0f, 0f), new Vector3(X(lane), 0f, Length) };
			}

			foreach (int lane in urchinLanes)
			{
				GameObject patch = Inspector.Child(go, "Urchins" + lane);
				patch.transform.localPosition = new Vector3(X(lane), 0f, Length * 0.75f);
				BoxCollider zone = patch.AddComponent<BoxCollider>();
				zone.isTrigger = true;
				zone.center = new Vector3(0f, 0.5f, 0f);
				zone.size = new Vector3(1.2f, 1f, 1f);
				patch.AddComponent<Sellaria_EventSenderTriggerZone>();
				Sellaria_EventSender sender = patch.AddComponent<Sellaria_EventSender>();
				sender.po_EventList = patch.AddComponent<ToxicityChallengeMCEventList>();
				Inspector.Set(sender, "mi_EventToSend", (int)ToxicityChallengeMCEventList.eEvents.ke_HitUrchin);
			}
			return go;
		}

		static float X(int lane)
		{
			return (lane - 3) * LaneWidth;
		}
	}
}
