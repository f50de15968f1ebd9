/*
 * About screen window. Start fills the runtime parameter of the attached localized text with the
 * running engine version. Escape or the back button returns to the Settings scene. Each link
 * button starts a coroutine that waits 0.3 seconds, then logs and opens its page through the
 * analytics helper. Every action is refused while the web manager reports an active web view, and
 * the link buttons also stop when the internet check fails.
 */
using System.Collections;
using UnityEngine;

public class AboutMenu : UIWindow
{
	protected override void Start()
	{
		if (this.createdWithUnityText != null)
		{
			// A fresh one-element array, so index 0 always carries the version string.
			this.createdWithUnityText.RuntimeParams = new object[1];
			this.createdWithUnityText.RuntimeParams[0] = Application.unityVersion;
		}
	}

	public void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
		{
			this.OnBackClicked();
		}
	}

	public void OnBackClicked()
	{
		if (ManagerSingleton<WebManager>.Instance.IsActive())
		{
			return;
		}
		GameFlowManager.LoadScene("Settings", "LoadingScreen_Black");
	}

	public void OnClickCustomerSupport()
	{
		if (ManagerSingleton<WebManager>.Instance.IsActive() || !GUIHelper.CheckInternetAvailability(false))
		{
			return;
		}
		if (Debug.isDebugBuild)
		{
			Debug.Log("Customer Support");
		}
		base.StartCoroutine(this.LaunchDelayedWebPage(kf_SecondsBeforeDelayedAction, "http://support.studio.example/"));
	}

	public void OnClickVisitUs()
	{
		if (ManagerSingleton<WebManager>.Instance.IsActive() || !GUIHelper.CheckInternetAvailability(false))
		{
			return;
		}
		if (Debug.isDebugBuild)
		{
			Debug.Log("Visit Us");
		}
		base.StartCoroutine(this.LaunchDelayedWebPage(kf_SecondsBeforeDelayedAction, "http://home.studio.example/index"));
	}

	private IEnumerator LaunchDelayedWebPage(float seconds, string url)
	{
		yield return new WaitForSeconds(seconds);
		Debug.Log("Opening url:" + url);
		AnalyticsEvent.showWebPage("Customer Support", url);
		yield break;
	}

	private const float kf_SecondsBeforeDelayedAction = 0.3f;

	public SellariaLocalize createdWithUnityText;
}
