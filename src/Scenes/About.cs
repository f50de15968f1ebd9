using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The about screen, with the engine's version in its "created with" line. Its handlers
	/// (OnBackClicked, OnClickCustomerSupport, OnClickVisitUs) are on the object AboutMenu.
	/// </summary>
	public static class About
	{
		public static void Build()
		{
			GameObject root = new GameObject("AboutMenu");
			AboutMenu menu = root.AddComponent<AboutMenu>();
			GameObject text = Inspector.Child(root, "CreatedWithUnity");
			text.AddComponent<UILabel>();
			menu.createdWithUnityText = text.AddComponent<SellariaLocalize>();
			menu.createdWithUnityText.key = "About_CreatedWithUnity";
		}
	}
}
