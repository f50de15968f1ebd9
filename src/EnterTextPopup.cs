using UnityEngine;

/// <summary>
/// Text dialog with OK or Yes/No buttons; callbacks receive the content label's text at the moment
/// of dismissal.
/// </summary>
public class EnterTextPopup : UIWindow
{

	#region Constructors
	//kPopupResourcePath - That will disapear when we're gonna rebox it in a separated class
	private const string kPopupResourcePath = "UIWindow/EnterTextPopup";
	#endregion

	#region Inspector Data
	/// <summary>
	/// Title of the popup.
	/// </summary>
	[SerializeField]
	private UILabel _titleLabel;

	/// <summary>
	/// The inside prompt of the popup.
	/// </summary>
	[SerializeField]
	private UILabel _contentLabel;

	/// <summary>
	/// The first button of the popup (used on Yes/No and Yes/Cancel popup).
	/// </summary>
	[SerializeField]
	private GameObject _yesButton;

	/// <summary>
	/// The label of the first button of the popup.
	/// </summary>
	[SerializeField]
	private UILabel _yesButtonLabel;

	/// <summary>
	/// The second button of the popup (used on Yes/No popup).
	/// </summary>
	[SerializeField]
	private GameObject _noButton;

	/// <summary>
	/// The label of the second button of the popup.
	/// </summary>
	[SerializeField]
	private UILabel _noButtonLabel;

	/// <summary>
	/// The ok button of the popup (used on OK only popup).
	/// </summary>
	[SerializeField]
	private GameObject _okButton;

	/// <summary>
	/// The label for the OK button of the popup.
	/// </summary>
	[SerializeField]
	private UILabel _okButtonLabel;

	#endregion

	#region Data
	private static string _sTitle;
	private static string _sContent;
	private static bool _sOneButtonMode = false;
	#endregion

	#region Delegate Management
	private static event PopupMenuClickDelegate _clickEvent;
	private static event PopupMenuOkDelegate _clickOkEvent;
	public delegate void PopupMenuClickDelegate(bool isYes, string text);
	public delegate void PopupMenuOkDelegate(string text);
	#endregion

	#region Singleton
	// Property singleton pattern:
	// do NOT instanciate this object, 
	// use this static accessor instead
	// which will self instanciate
	// or return the already created instance.
	protected static EnterTextPopup _instance;
	/// <summary>
	/// Same reparenting as the other popups: the local pose is saved and restored because setting
	/// the parent keeps the world pose.
	/// </summary>
	public static EnterTextPopup Instance
	{
		get
		{
			if (_instance == null)
			{

				Debug.Log(string.Format("kPopupResourcePath {0}\n", kPopupResourcePath));

				_instance = GameObjectTools.InstanciateFromRessource<EnterTextPopup>(kPopupResourcePath);
				_instance.name = "EnterTextPopup";
				// Keep instance move to child of UIManager to be part of menu animation stuffs
				Vector3 localPos = _instance.transform.localPosition;
				Quaternion localRot = _instance.transform.localRotation;
				Vector3 localScale = _instance.transform.localScale;
				_instance.transform.parent = ManagerSingleton<UIManager>.Instance.transform;
				_instance.transform.localPosition = localPos;
				_instance.transform.localRotation = localRot;
				_instance.transform.localScale = localScale;
			}
			return _instance;
		}
	}

	//INFO - that may be usefull to check validity in the window sense
	private static bool _popupActive = false;
	/// <summary>
	/// Static flag, true from Open until Close of any instance.
	/// </summary>
	public static bool PopupActive
	{
		get
		{
			return _popupActive;
		}
	}

	//Some weird systems may keep reference to the single and then when it's re-created ?
	//Create isvalid is mandatory to get round this issue
	public static bool IsValid()
	{
		// Checks without creating, unlike Instance.
		return _instance != null;
	}

	#endregion

	#region Core Functions
	/// <summary>
	/// All four strings are localization keys. One-button mode shows only OK; two-button mode shows
	/// Yes and No and hides OK.
	/// </summary>
	private void Init(string titleKey, string contentKey, string yesOrOkButtonText, string noButtonTextIfApplicable, bool oneButtonMode)
	{
		bool isEmptyKey = false;
		_contentLabel.text = SellariaLocalization.Instance.GetValue(contentKey, out isEmptyKey);
		_titleLabel.text = SellariaLocalization.Instance.GetValue(titleKey, out isEmptyKey);

		if (oneButtonMode)
		{
			//Disable Other
			_yesButton.SetActive(false);
			_noButton.SetActive(false);

			//Enable only OK
			_okButton.SetActive(true);

			_okButtonLabel.text = SellariaLocalization.Instance.GetValue(yesOrOkButtonText, out isEmptyKey);
			// Fitting runs after the text is set, so it works on the new text.
			SellariaLocalizeScale.AutoFitLabel(_okButtonLabel);
		}
		else
		{
			_yesButton.SetActive(true);
			_yesButtonLabel.text = SellariaLocalization.Instance.GetValue(yesOrOkButtonText, out isEmptyKey);
			SellariaLocalizeScale.AutoFitLabel(_yesButtonLabel);

			_noButton.SetActive(true);
			_noButtonLabel.text = SellariaLocalization.Instance.GetValue(noButtonTextIfApplicable, out isEmptyKey);
			SellariaLocalizeScale.AutoFitLabel(_noButtonLabel);

			_okButton.SetActive(false);
		}
	}

	/// <summary>
	/// Escape answers No; a yes/no callback then gets false plus the current text.
	/// </summary>
	public void Update()
	{
		base.Update();

		//If we use the native android back button as "No" Press, make sure we have none no progress tweening.
		if (!IsInTransition && Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
		{
			ClickOnNo();
		}
	}
	#endregion

	#region DelegateEvent - One time dialog access that fires an event when dispose.
	/// <summary>
	/// The no-button key is unused in one-button mode, so an empty string is passed.
	/// </summary>
	public static void ShowPopup(string title, string content, string okButtonText, PopupMenuOkDelegate delegateEvent)
	{
		bool oneButtonMode = true;
		if (delegateEvent != null)
		{
			_clickOkEvent += delegateEvent;
		}
		Instance.Init(title, content, okButtonText, string.Empty, oneButtonMode);
		Instance.Open();
	}

	/// <summary>
	/// Always shows two buttons, even with a null callback, in which case the choice is not
	/// reported.
	/// </summary>
	public static void ShowPopup(string title, string content, string yesButtonText, string noButtonText, PopupMenuClickDelegate delegateEvent)
	{
		bool oneButtonMode = false;
		if (delegateEvent != null)
		{
			_clickEvent += delegateEvent;
			oneButtonMode = false;
		}
		Instance.Init(title, content, yesButtonText, noButtonText, oneButtonMode);
		Instance.Open();
	}

	private void ClickOnYes()
	{
		Dispose(true);
	}

	private void ClickOnNo()
	{
		Dispose(false);
	}

	private void ClickOnOk()
	{
		// OK reports false to any yes/no callback still registered.
		Dispose(false);
	}
	#endregion

	#region Open - Close
	public override void Open()
	{
		base.Open();
		_popupActive = true;
	}

	/// <summary>
	/// Only yes/no callbacks are cleared here; OK callbacks are cleared only in Dispose.
	/// </summary>
	public override void Close()
	{
		base.Close();
		_popupActive = false;
		_clickEvent = null;
	}

	private void Dispose()
	{
		Dispose(false);
	}

	/// <summary>
	/// Yes/no callbacks fire before OK callbacks, both with the label text as it is now; both are
	/// cleared and the window closes before they fire, so a callback may open the popup again.
	/// </summary>
	private void Dispose(bool clickResult)
	{
		string text = _contentLabel.text;
		PopupMenuClickDelegate clickEvent = _clickEvent;
		PopupMenuOkDelegate clickOkEvent = _clickOkEvent;
		_clickEvent = null;
		_clickOkEvent = null;

		Close();

		if (clickEvent != null)
		{
			clickEvent(clickResult, text);
		}

		if (clickOkEvent != null)
		{
			clickOkEvent(text);
		}
	}
	#endregion
}
