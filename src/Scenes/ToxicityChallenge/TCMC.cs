using UnityEngine;

namespace Scenes.ToxicityChallenge
{
	/// <summary>
	/// The runner (either character; the models are blank): a rigidbody standing on its normal capsule
	/// (feet 1 below the root), a half-height capsule for sliding, the event receiver, a blank model
	/// with three urchin anchors, and the urchin shown on each anchor.
	/// </summary>
	public static class TCMC
	{
		static readonly string[] Anchors = { "Head", "Back", "Arm" };

		public static Object Build()
		{
			GameObject go = new GameObject("TCMC");
			go.AddComponent<Rigidbody>().mass = 2f;
			ToxicityChallengeMC mc = go.AddComponent<ToxicityChallengeMC>();
			Inspector.Set(go.AddComponent<Sellaria_EventReceiver>(), "mo_EventList", go.AddComponent<ToxicityChallengeMCEventList>());
			Inspector.Set(mc, "mo_ColliderNormal", Capsule(go, mc, "ColliderNormal", 2f, 0f));
			Inspector.Set(mc, "mo_ColliderSlide", Capsule(go, mc, "ColliderSlide", 1f, -0.5f));

			GameObject model = new GameObject("TCMCModel");
			Inspector.Set(mc, "mo_ModelAndAnimatorPrefab", model.AddComponent<Animator>());
			ToxicityChallengeMC.UrchinAttachPoint[] points = new ToxicityChallengeMC.UrchinAttachPoint[Anchors.Length];
			for (int i = 0; i < Anchors.Length; i++)
			{
				Inspector.Child(model, Anchors[i]).transform.localPosition = new Vector3(0f, 0.5f * i, 0f);
				points[i] = new ToxicityChallengeMC.UrchinAttachPoint { msz_ObjectName = Anchors[i] };
			}
			Inspector.Set(mc, "mto_UrchinAnchors", points);
			Inspector.Set(mc, "mo_TCUrchinOnMCPrefab", new GameObject("TCUrchinOnMC").AddComponent<TCUrchinOnMC>());
			go.transform.position = new Vector3(0f, 1f, 0f);
			return go;
		}

		static CapsuleCollider Capsule(GameObject go, ToxicityChallengeMC mc, string name, float height, float centerY)
		{
			GameObject child = Inspector.Child(go, name);
			CapsuleCollider capsule = child.AddComponent<CapsuleCollider>();
			capsule.radius = 0.5f;
			capsule.height = height;
			capsule.center = new Vector3(0f, centerY, 0f);
			Sellaria_Collider forward = child.AddComponent<Sellaria_Collider>();
			forward.mo_owner = mc;
			forward.mb_ForwardEventsToOwner = true;
			return capsule;
		}
	}
}
