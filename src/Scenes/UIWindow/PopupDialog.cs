using UnityEngine;

namespace Scenes.UIWindow
{
	/// <summary>
	/// The shared dialog (PopupMenu): a title, a message, and either Yes and No or OK. Its answers
	/// are ClickOnYes, ClickOnNo and ClickOnOk on the dialog's object.
	/// </summary>
	public static class PopupDialog
	{
		public static Object Build()
		{
			GameObject go = new GameObject("PopupDialog");
			PopupMenu popup = go.AddComponent<PopupMenu>();
			Inspector.Set(popup, "_titleLabel", Label(go, "Title"));
			Inspector.Set(popup, "_contentLabel", Label(go, "Content"));
			Inspector.Set(popup, "_twoButtonParent", Inspector.Child(go, "YesNoButtons"));
			Inspector.Set(popup, "_oneButtonParent", Inspector.Child(go, "OkButton"));
			return go;
		}

		static SellariaLocalize Label(GameObject parent, string name)
		{
			GameObject go = Inspector.Child(parent, name);
			go.AddComponent<UILabel>();
			return go.AddComponent<SellariaLocalize>();
		}
	}
}
