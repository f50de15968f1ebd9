/*
 * Opens a web page a short time after this object is clicked, and only when GUIHelper reports that
 * the internet is reachable.
 */
using UnityEngine;
using System.Collections;

public class ShowWebPageButton : MonoBehaviour
{

    [SerializeField]
    public string _webPageKey;

    [SerializeField]
    public string _webPage;

    [SerializeField]
    public bool _isButtonActivated = true;

    const float kf_SecondsBeforeDelayedAction = 0.3f;

    void OnClick()
    {
        if (GUIHelper.CheckInternetAvailability())
        {
            string url;
            // A non-empty localization key takes priority over the raw _webPage, so the URL can
            // differ per language.
            if (!string.IsNullOrEmpty(_webPageKey))
            {
                url = SellariaLocalization.Instance.GetValue(_webPageKey);
            }
            else
            {
                url = _webPage;
            }

            // The page opens 0.3 seconds later from a coroutine; Unity stops the coroutine if this
            // object is deactivated or destroyed first, and the page then never opens.
            StartCoroutine(LaunchDelayedWebPage(kf_SecondsBeforeDelayedAction, url));
        }
    }

    IEnumerator LaunchDelayedWebPage(float seconds, string url)
    {
        yield return new WaitForSeconds(seconds);
        Debug.Log("Opening url:" + url);
        ManagerSingleton<WebManager>.Instance.ShowWebpage(url);
    }
}
