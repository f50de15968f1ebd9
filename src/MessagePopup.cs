/*
 * Shows one localized message in a window that is created on first use and parented under the
 * UIManager. The window closes on Escape, on CloseCurrentPopup, or on a timer ticked in Update
 * when it was opened with a duration. Both ShowPopup overloads go through StartPopup, which queues
 * the caller's callback in a static event and opens the window. Every close path ends in Dispose,
 * which fires that event once and then clears it.
 */
using UnityEngine;

public class MessagePopup : UIWindow
{
	#region Constructors
	//kPopupResourcePath - That will disapear when we're gonna rebox it in a separated class
	private const string kPopupResourcePath = "UIWindow/MessageDialog";
	#endregion

	#region Inspector Data
	[SerializeField]
	private UILabel _contentLabel;
	#endregion

	#region Data
	/// <summary>
	/// Created only by the Instance getter, so it exists once StartPopup has gone through Instance.
	/// </summary>
	private Timer _timer;
	private bool _autoClose;
	#endregion

	#region Delegate Management
	/// <summary>
	/// Static, so two ShowPopup calls with no close in between leave both handlers attached, and
	/// both run on the next Dispose.
	/// </summary>
	private static event MessagePopupClickDelegate _clickEvent;
	public delegate void MessagePopupClickDelegate();
	#endregion

	#region Singleton
	// Property singleton pattern:
	// do NOT instanciate this object, 
	// use this static accessor instead
	// which will self instanciate
	// or return the already created instance.
	protected static MessagePopup _instance;
	public static MessagePopup Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObjectTools.InstanciateFromRessource<MessagePopup>(kPopupResourcePath);
				_instance.name = "PopupMessage";
				// Keep instance move to child of UIManager to be part of menu animation stuffs
				Vector3 localPos = _instance.transform.localPosition;
				Quaternion localRot = _instance.transform.localRotation;
				Vector3 localScale = _instance.transform.localScale;
				// Assigning parent keeps the world pose, so the saved local values are written
				// back to keep the prefab's offsets relative to the UIManager.
				_instance.transform.parent = ManagerSingleton<UIManager>.Instance.transform;
				_instance.transform.localPosition = localPos;
				_instance.transform.localRotation = localRot;
				_instance.transform.localScale = localScale;
				_instance._timer = new Timer();
			}
			return _instance;
		}
	}
	public static bool IsValid()
	{
		return _instance != null;
	}

	#endregion

	#region Data
	private static string _sContent = null;

	#endregion

	#region Core Functions
	protected virtual void Init(string contentKey, params object[] args)
	{
		bool isEmptyKey = false;
		string valueString = SellariaLocalization.Instance.GetValue(contentKey, out isEmptyKey);
		// When the key is missing, the label keeps whatever text it last had.
		if (isEmptyKey)
		{
			Debug.LogError(string.Format("MessagePopup - key {0} not found in {1}", contentKey, SellariaLocalization.Instance.CurrentLanguage));
			return;
		}
		_contentLabel.text = string.Format(valueString, args);
	}
	#endregion

	#region DelegateEvent - One time dialog access that fires an event when dispose.
	public static void ShowPopup(string message, float timeToShow, MessagePopupClickDelegate delegateEvent)
	{
		StartPopup(message, delegateEvent);
		// Must follow StartPopup, which creates _instance through the Instance getter. The message
		// goes to Init as a localization key.
		_instance._timer.Start(timeToShow);
		_instance._autoClose = true;
	}

	public static void ShowPopup(string messageKey, MessagePopupClickDelegate delegateEvent, params object[] args)
	{
		StartPopup(messageKey, delegateEvent, args);
		_instance._autoClose = false;
	}

	private static void StartPopup(string messageKey, MessagePopupClickDelegate delegateEvent, params object[] args)
	{
		if (delegateEvent != null)
		{
			_clickEvent += delegateEvent;
		}

		Instance.Init(messageKey, args);
		Instance.Open();
	}

	public static void CloseCurrentPopup()
	{
		if (_instance != null)
		{
			_instance.Dispose(false);
		}
	}
	#endregion

	#region Update
	protected override void Update()
	{
		base.Update();

		// Neither the countdown nor Escape is handled while the window is transitioning.
		if (!IsInTransition)
		{
			if (_instance._autoClose)
			{
				_timer.Update(Time.deltaTime);
				if (_timer.IsDone())
				{
					Dispose(false);
				}
			}

			//If we use the native android back button as "No" Press, make sure we have none no progress tweening.
			if (Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
			{
				ClickClose();
			}
		}
	}
	#endregion

	#region Buttons
	private void ClickClose()
	{
		Dispose(false);
	}
	#endregion

	#region Open - Close
	public override void Close()
	{
		base.Close();
		_clickEvent = null;
	}

	protected void Dispose()
	{
		Dispose(false);
	}

	protected void Dispose(bool clickResult)
	{
		// The callback runs while the window is still open; anything it attaches to _clickEvent is
		// cleared just after, before Close.
		if (_clickEvent != null)
		{
			_clickEvent();
		}
		_clickEvent = null;

		Close();
	}
	#endregion
}
