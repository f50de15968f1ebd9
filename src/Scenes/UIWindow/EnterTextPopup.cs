using UnityEngine;

namespace Scenes.UIWindow
{
	/// <summary>
	/// The text popup (EnterTextPopup): a title, the text field Content, and Yes and No or OK, each
	/// with its label. Its answers are ClickOnYes, ClickOnNo and ClickOnOk on the popup's object.
	/// </summary>
	public static class EnterTextPopup
	{
		public static Object Build()
		{
			GameObject root = new GameObject("EnterTextPopup");
			GameObject yes = Inspector.Child(root, "YesButton"), no = Inspector.Child(root, "NoButton"), ok = Inspector.Child(root, "OkButton");
			Inspector.Add<global::EnterTextPopup>(root,
				"_titleLabel", Label(root, "Title"),
				"_contentLabel", Label(root, "Content"),
				"_yesButton", yes,
				"_yesButtonLabel", Label(yes, "Label"),
				"_noButton", no,
				"_noButtonLabel", Label(no, "Label"),
				"_okButton", ok,
				"_okButtonLabel", Label(ok, "Label"));
			return root;
		}

		static UILabel Label(GameObject parent, string name)
		{
			return Inspector.Child(parent, name).AddComponent<UILabel>();
		}
	}
}
