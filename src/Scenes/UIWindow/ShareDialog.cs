using UnityEngine;

namespace Scenes.UIWindow
{
	/// <summary>
	/// The tally's share popup (SharePopup; its copy is named PopupShare). Its buttons are
	/// ClickFacebook, ClickEmail, ClickTwitter and ClickClose on the popup's object.
	/// </summary>
	public static class ShareDialog
	{
		public static Object Build()
		{
			GameObject root = new GameObject("ShareDialog");
			root.AddComponent<SharePopup>();
			return root;
		}
	}
}
