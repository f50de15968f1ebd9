// Stand-in for Prime31's Etcetera Android plugin (outside code): a native alert is an object "NativeAlert" the player answers; review prompts, e-mails and web views print what they would open.
using System;
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showAlert(string title, string message, string positiveButton)
	{
		NativeAlert.Show(title, message, positiveButton, null);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		NativeAlert.Show(title, message, positiveButton, negativeButton);
	}

	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		Console.WriteLine("[Review] " + title + ": " + message);
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Console.WriteLine("[Email] to " + toAddress + ", subject " + subject + ": " + text);
	}

	public static void inlineWebViewShow(string url, int x, int y, int width, int height)
	{
		Console.WriteLine("[Web] open " + url);
	}

	public static void inlineWebViewSetUrl(string url)
	{
		if (url.Length > 0) Console.WriteLine("[Web] open " + url);
	}

	public static void inlineWebViewClose() { }
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;

	internal static void alertButtonClicked(string buttonText) { if (alertButtonClickedEvent != null) alertButtonClickedEvent(buttonText); }
	internal static void alertCancelled() { if (alertCancelledEvent != null) alertCancelledEvent(); }
}

// The stand-in's own (not Prime31 API): the device dialog, shown as the object "NativeAlert" with a UILabel child for the
// title, the message and each button; the player answers it with `click NativeAlert OnPositive|OnNegative|OnCancel`.
public class NativeAlert : MonoBehaviour
{
	static NativeAlert open;
	string positive, negative;

	internal static void Show(string title, string message, string positiveButton, string negativeButton)
	{
		GameObject go = new GameObject("NativeAlert");
		DontDestroyOnLoad(go);
		NativeAlert alert = open = go.AddComponent<NativeAlert>();
		alert.positive = positiveButton;
		alert.negative = negativeButton;
		alert.Label("Title", title);
		alert.Label("Message", message);
		alert.Label("Positive", positiveButton);
		if (negativeButton != null) alert.Label("Negative", negativeButton);
	}

	void Label(string objectName, string text)
	{
		GameObject go = new GameObject(objectName);
		go.transform.parent = transform;
		go.AddComponent<UILabel>().text = text;
	}

	void OnPositive() { Close(); EtceteraAndroidManager.alertButtonClicked(positive); }

	void OnNegative()
	{
		if (negative == null) return;
		Close();
		EtceteraAndroidManager.alertButtonClicked(negative);
	}

	// The back key.
	void OnCancel() { Close(); EtceteraAndroidManager.alertCancelled(); }

	// The alert is modal: Android gives it the back key, not the game, and the key's release cancels it.
	internal static void TakeBackKey(Input.FrameInput keys)
	{
		if (open == null) return;
		keys.down.Remove(KeyCode.Escape);
		keys.held.Remove(KeyCode.Escape);
		if (keys.up.Remove(KeyCode.Escape)) open.gameObject.SendMessage("OnCancel");
	}

	void Close()
	{
		if (open == this) open = null;
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
}
