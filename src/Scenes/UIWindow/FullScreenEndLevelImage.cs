using UnityEngine;

namespace Scenes.UIWindow
{
	/// <summary>
	/// The full-screen image after the last stage (FullScreenEndLevelImage; its copy is named
	/// FullScreenEndLevelImageSingleton): a title, a text, and a button UrlButton that opens the
	/// image's page (OnClick). Dispose on the window's object closes it.
	/// </summary>
	public static class FullScreenEndLevelImage
	{
		public static Object Build()
		{
			GameObject root = new GameObject("FullScreenEndLevelImage");
			Inspector.Add<global::FullScreenEndLevelImage>(root,
				"_titleLabel", Label(root, "Title"),
				"_contentLabel", Label(root, "Content"),
				"_urlButton", Inspector.Child(root, "UrlButton").AddComponent<ShowWebPageButton>(),
				"_urlLabel", Label(root, "UrlLabel"));
			return root;
		}

		static UILabel Label(GameObject parent, string name)
		{
			return Inspector.Child(parent, name).AddComponent<UILabel>();
		}
	}
}
