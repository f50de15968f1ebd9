using UnityEngine;

namespace Scenes.UIWindow
{
	/// <summary>
	/// The one-line message popup (MessagePopup): its text label.
	/// </summary>
	public static class MessageDialog
	{
		public static Object Build()
		{
			GameObject root = new GameObject("MessageDialog");
			UILabel content = Inspector.Child(root, "Content").AddComponent<UILabel>();
			Inspector.Add<MessagePopup>(root, "_contentLabel", content);
			return root;
		}
	}
}
