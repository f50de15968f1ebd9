using UnityEngine;

public class GUIHelper: MonoBehaviour
{
	static private bool _initialized = false;

	static private bool _isActive = false;
	static public bool IsActive { get { return _isActive; } }

	static public bool CheckInternetAvailability(bool silent = false)
	{	
		if (!_initialized)
		{
			EtceteraAndroidManager.alertButtonClickedEvent += (str) =>
            {
				_isActive = false;
			};
			EtceteraAndroidManager.alertCancelledEvent += () =>
            {
				_isActive = false;
			};
			_initialized = true;
		}

		_isActive = true;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{ 
			if (silent)
			{
				return false;
			}

			bool isDefined = false;
			string title = SellariaLocalization.Instance.GetValue("Popup_NoInternetTitle", out isDefined);
			string message = SellariaLocalization.Instance.GetValue("Popup_NoInternet", out isDefined);
			string ok = SellariaLocalization.Instance.GetValue("Popup_ButtonOk", out isDefined);
			
#if UNITY_ANDROID
			EtceteraAndroid.showAlert(title, message, ok); 	
#endif
			
			return false;
		}

		_isActive = false;
		
		return true;
	}
}
