/*
 * Runs Twitter login and status posting as chains of commands, executed by a coroutine on a
 * singleton component. Awake initializes the plugin and builds two lists. Login and
 * PostStatusUpdate store their inputs in static fields of the command classes and then start the
 * matching list. A list attaches success and fail callbacks, executes a command and checks once
 * per frame for up to two seconds, then detaches. On the first failure it shows a localized alert
 * and stops, and at the end it passes a success flag and the stored error text to the caller.
 * Login reports through a second step: after the login event, the command asks for credentials,
 * and the result of that request decides success, with one retry on error code 131.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31;

/// <summary>
/// This class manages executing the login script, and posting to the
/// user's wall.
/// </summary>
public class SellariaTwitterWrapper : ManagerSingleton<SellariaTwitterWrapper>
{
	protected override void Awake()
	{
		// base.Awake runs first to set up the singleton; the lists are then rebuilt and stored in
		// static fields on every Awake.
		base.Awake();

		TwitterAndroid.init(kConsumerKey, kConsumerSecret);
		// Nothing else sets this flag, and CanUseTweetSheet returns false regardless.
		_canUseTweetSheet = false;

		Debug.Log ("SellariaTwitterWrapper Init\n");
		Debug.Log (string.Format ("_canUseTweetSheet {0}\n", _canUseTweetSheet));

		_commandLogin = new Twitter_CommandList(new Twitter_Command[]
		{
			new Twitter_Command_Login()
		});
		
		_commandPostStatusUpdate = new Twitter_CommandList(new Twitter_Command[]
           {
			new Twitter_Command_Login(),
			new Twitter_Command_PostStatusUpdate()
        });
	}

	public bool IsLoggedIn()
	{
		// Asks the plugin each time instead of caching a state.
		return TwitterAndroid.isLoggedIn();
	}

///////////////////////////////////////////////////////////////////////////////////////////////
//VARIABLES:

	private const float kf_TimeOut = 2.0f;
	private const string kConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
	private const string kConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
	/// <summary>
	/// Checked in PostStatusUpdate before any command runs: 140 characters are rejected, 139 are
	/// accepted.
	/// </summary>
	private const int kMaxMessageLength = 139;

	/// <summary>
	/// success is true only when the last command that ran reported success and none failed.
	/// </summary>
	public delegate void TwitterDelegate(bool success, string error);

	private static Twitter_CommandList _commandLogin = null;
	private static Twitter_CommandList _commandPostStatusUpdate = null;
	private static bool _canUseTweetSheet;

	private class Twitter_CommandList
	{
		public List<Twitter_Command> _commandList = null;
		
		private bool _success = false;
		private bool _fail = false;
		private string _error = string.Empty;
		
		public Twitter_CommandList(Twitter_Command[] commandList)
		{
			_commandList = new List<Twitter_Command>(commandList);
		}
		
		public IEnumerator Execute(TwitterDelegate twitterDelegate)
		{
			Debug.Log ("////////////////////////////\n");
			Debug.Log ("////////////////////////////\n");
			Debug.Log ("\n");
			Debug.Log ("START EXECUTING TWITTER COMMANDS\n");
			Debug.Log ("\n");
			
			foreach(Twitter_Command currentCommand in _commandList)
			{
				_success = false;
				_fail = false;
				
				float totalTime = 0.0f;
				
				// Start precedes Execute because login reports synchronously when already logged
				// in.
				currentCommand.Start(OnSuccess, OnFail);
				
				Debug.Log ("**********************************\n");
				Debug.Log ("\n");
				Debug.Log (string.Format ("Twitter_Command Execute {0}\n", currentCommand.GetType()));
				currentCommand.Execute();
				
				// Waits until the command reports or kf_TimeOut seconds pass; a command that never
				// reports is then treated as failed.
				while(_success == false && _fail == false)
				{
					if(totalTime >= kf_TimeOut)
					{
						// A timeout takes the same path as a reported failure, including the
						// alert.
						OnFail("Timed out");
						break;
					}
					yield return new WaitForEndOfFrame();
					totalTime += Time.deltaTime;
				}
				
				// Detaching stops late plugin events from setting flags for the next command.
				currentCommand.Stop();
				
				if(_fail == true)
				{
					Debug.Log (string.Format ("!!!Twitter_Command {0} FAILED with error{1}\n", currentCommand.GetType(), _error));

					bool dummyBool;
					string myTitle = SellariaLocalization.Instance.GetValue ("TwitterStatusUpdateFailTitle", out dummyBool);
					string myMessage = SellariaLocalization.Instance.GetValue ("TwitterStatusUpdateFail", out dummyBool);
					string myOkButton = SellariaLocalization.Instance.GetValue ("Popup_ButtonOk", out dummyBool);
					
					// The same localized alert is shown for any failed command, login included.
					EtceteraAndroid.showAlert (myTitle, myMessage, myOkButton);

					break;
				}
				
				Debug.Log ("\n");
				Debug.Log ("**********************************\n");
			}
			
			Debug.Log ("\n");
			Debug.Log ("DONE EXECUTING TWITTER COMMANDS\n");
			Debug.Log ("\n");
			Debug.Log ("////////////////////////////\n");
			Debug.Log ("////////////////////////////\n");
			// Example: an already logged-in user gives true with no error text; a timed-out login
			// gives false with "Timed out".
			twitterDelegate(_success && !_fail, _error);
		}
		
		protected void OnSuccess()
		{
			_success = true;
		}
		
		protected void OnFail(string error)
		{
			_fail = true;
			_error = error;
		}
	}

	public abstract class Twitter_Command
	{
		public delegate void OnSuccessDelegate ();
		public delegate void OnFailDelegate (string error);
		
		/// <summary>
		/// Set by OnLoginDidSucceed and used only for analytics in the request handlers;
		/// Twitter_Command_Login's static _username is a separate field.
		/// </summary>
		private string _username;

		
		public OnSuccessDelegate AttachedOnSuccessDelegate = null;
		public OnFailDelegate AttachedOnFailDelegate = null;
		
		public abstract void Execute();

		protected virtual void OnLoginDidSucceed(string username)
		{
			_username = username;
			Debug.Log("TWITTER login success - username='" + username + "'\n" );
			
			// Login success is not reported here; the credentials request answers through
			// requestSucceededEvent, and requestDidFinishEvent then reports.
			TwitterAndroid.getCredentials();
		}


		protected void printDic(Dictionary<string,object> dic)
		{
			// Logs the count and the keys only, not the values.
			Debug.Log( dic.Count + " elements in the dictionary" );
			string content = "Content of the dictionary:\n";
			foreach (KeyValuePair<string,object> kvp in dic)
			{
				content += (kvp.Key + "\n" );
			}
			Debug.Log( content );
		}
		
		// In case of result being an hashtable, it needs to be turned into a dictionary before executing a safe cast operation
		protected static Dictionary<K, V> HashtableToDictionary<K, V>(Hashtable table) {
			// Throws InvalidCastException if any key or value is not of type K or V.
			return table.Cast<DictionaryEntry>().ToDictionary(kvp => (K)kvp.Key, kvp => (V)kvp.Value);
		}
		
		/// <summary>
		/// Set per command object and never reset; since the lists reuse their objects, the 131
		/// retry happens once per object for as long as it lives.
		/// </summary>
		bool isFirstRequestError = true;
		/// <summary>
		/// Null result: success. Result with id_str: its value goes to analytics, then success.
		/// Result with errors: code 131 retries once and then counts as success; any other code, or
		/// no code, fails with empty text. Any other dictionary, or a result of another type:
		/// success.
		/// </summary>
		protected void requestDidFinishEvent(object result)
		{
			bool forceSuccess = false;
			if (result != null)
			{
				Dictionary<string, object> dictResult;
				if (result.GetType() == typeof(Hashtable))
					dictResult = HashtableToDictionary<string, object>(result as Hashtable);
				else
					dictResult = (result as Dictionary<string, object>);
				if (dictResult != null && dictResult.ContainsKey("id_str"))
				{
					if (dictResult["id_str"] != null)
					{
						AnalyticsEvent.SendUserInfo((string)dictResult["id_str"], "Twitter");
					}
				}
				else if (dictResult != null && dictResult.ContainsKey("errors"))
				{
					Dictionary<string, object> dictErrors;
					// The errors value may come as a Hashtable or a Dictionary; any other type
					// yields null and leads to failure.
					if (dictResult["errors"].GetType() == typeof(Hashtable))
						dictErrors = HashtableToDictionary<string, object>(dictResult["errors"] as Hashtable);
					else
						dictErrors = (dictResult["errors"] as Dictionary<string, object>);

					if (dictErrors != null && dictErrors.ContainsKey("code"))
					{
						// The code must be boxed as a long for this unboxing cast to succeed.
						if ((long)dictErrors["code"] == 131)
						{
							if (isFirstRequestError)
							{
								isFirstRequestError = false;
								Debug.Log("SellariaTwitterWrapper.requestDidFinishEvent - internal error 131, trying again...");
								// Returns without reporting, so the command keeps waiting, within
								// the same timeout, for the retried request's result.
								TwitterAndroid.getCredentials();
								return;
							}
							else
							{
								forceSuccess = true;
							}
						}
						else
						{
							// other twitter api exceptions
							AttachedOnFailDelegate(string.Empty);
							return;
						}
					}
					else
					{
						AttachedOnFailDelegate(string.Empty);
						return;
					}
				}
				else
				{
					forceSuccess = true;
				}
			}
			else
			{
				forceSuccess = true;
			}
			// Only these forced-success paths send the login username; the id_str path has already
			// sent its own id.
			if (forceSuccess && !string.IsNullOrEmpty(_username))
			{
				AnalyticsEvent.SendUserInfo(_username, "Twitter");
			}
			AttachedOnSuccessDelegate();
		}
		
		protected void requestDidFailEvent( string error )
		{
			Debug.Log ("TWITTER REQUEST FAIL\n");
			if (!string.IsNullOrEmpty(_username))
			{
				AnalyticsEvent.SendUserInfo(_username, "Twitter");
			}
			// The string overload passes the plugin's error text on; the object overload below
			// passes empty text.
			AttachedOnFailDelegate(error);
		}

		
		protected void requestDidFailEvent( object obj )
		{
			Debug.Log ("TWITTER REQUEST FAIL\n");
			if (!string.IsNullOrEmpty(_username))
			{
				AnalyticsEvent.SendUserInfo(_username, "Twitter");
			}
			AttachedOnFailDelegate(string.Empty);
		}

		protected virtual void Success ()
		{
			Debug.Log ("TWITTER COMMAND SUCCESS\n");
			AttachedOnSuccessDelegate();
		}

		/// <summary>
		/// Overloads taking an object let these handlers subscribe to plugin events that carry a
		/// payload; the payload is ignored.
		/// </summary>
		protected virtual void Success (object obj)
		{
			Debug.Log ("TWITTER COMMAND SUCCESS\n");
			AttachedOnSuccessDelegate();
		}

		protected virtual void Fail (string error)
		{
			Debug.Log ("TWITTER COMMAND FAIL\n");
			AttachedOnFailDelegate(error);
		}
		
		protected virtual void Fail (object obj)
		{
			Debug.Log ("TWITTER COMMAND FAIL\n");
			AttachedOnFailDelegate(string.Empty);
		}
		
		public void Start(OnSuccessDelegate onSuccessDelegate, OnFailDelegate onFailDelegate)
		{
			AttachedOnSuccessDelegate = onSuccessDelegate;
			AttachedOnFailDelegate = onFailDelegate;
			Enable();
		}
		
		public void Stop()
		{
			AttachedOnSuccessDelegate = null;
			AttachedOnFailDelegate = null;
			
			Disable();
		}
		
		protected abstract void Enable();
		protected abstract void Disable();
	}
	
	public class Twitter_Command_Login : Twitter_Command
	{

		public static string _username = null;
		public static string _password = null;
		public static bool _loginWithOauth;

		public override void Execute ()
		{
			// An existing login succeeds at once, with no credentials request and no analytics
			// call.
			if(TwitterAndroid.isLoggedIn()) {
				Success();
				return;
			}
			
			TwitterAndroid.showLoginDialog();
		}
		
		protected override void Enable ()
		{
			// Login success starts the credentials request, and the request events below decide
			// the outcome.
			TwitterAndroidManager.loginDidSucceedEvent += OnLoginDidSucceed;
			TwitterAndroidManager.loginDidFailEvent += Fail;
			TwitterAndroidManager.requestSucceededEvent += requestDidFinishEvent;
			TwitterAndroidManager.requestFailedEvent += requestDidFailEvent;
		}
		
		protected override void Disable()
		{
			TwitterAndroidManager.loginDidSucceedEvent -= OnLoginDidSucceed;
			TwitterAndroidManager.loginDidFailEvent -= Fail;
			TwitterAndroidManager.requestSucceededEvent -= requestDidFinishEvent;
			TwitterAndroidManager.requestFailedEvent -= requestDidFailEvent;
		}
	}

	public class Twitter_Command_PostStatusUpdate : Twitter_Command
	{
		
		/// <summary>
		/// Static text set by PostStatusUpdate just before its list runs.
		/// </summary>
		public static string _statusUpdate = null;
		
		public override void Execute ()
		{
			// Runs after the login command in its list, posting the text stored in the static
			// field.
			TwitterAndroid.postUpdate(_statusUpdate);
		}
		
		protected override void Enable ()
		{
			// Both the plain Success/Fail handlers and the request handlers are attached, so one
			// plugin event can report twice; a reported failure outweighs a reported success.
			TwitterAndroidManager.requestSucceededEvent += this.Success;
			TwitterAndroidManager.requestFailedEvent += this.Fail;
			TwitterAndroidManager.requestSucceededEvent += requestDidFinishEvent;
			TwitterAndroidManager.requestFailedEvent += requestDidFailEvent;
		}
		
		protected override void Disable()
		{
			TwitterAndroidManager.requestSucceededEvent -= this.Success;
			TwitterAndroidManager.requestFailedEvent -= this.Fail;
			TwitterAndroidManager.requestSucceededEvent -= requestDidFinishEvent;
			TwitterAndroidManager.requestFailedEvent -= requestDidFailEvent;
		}
	}
	
////////////////////////////////////////////////////////////////////////////////////////////////////////
		
//OPERATIONS:
	
	public void Login(string username, string password, TwitterDelegate onCompleteDelegate)
	{
		// The credentials go into static fields of the login command before the shared login list
		// runs.
		Twitter_Command_Login._username = username;
		Twitter_Command_Login._password = password;
		Twitter_Command_Login._loginWithOauth = false;
		ExecuteCommandList(_commandLogin, onCompleteDelegate);
	}

	public void Login(TwitterDelegate onCompleteDelegate)
	{
		Twitter_Command_Login._loginWithOauth = true;
		ExecuteCommandList(_commandLogin, onCompleteDelegate);
	}
	
	public void Logout()
	{
		TwitterAndroid.logout();
		// Initializing again after logout leaves the plugin set up with the app keys for the next
		// login.
		TwitterAndroid.init(kConsumerKey, kConsumerSecret);
	}


	public void PostStatusUpdate(string statusUpdate, TwitterDelegate onCompleteDelegate)
	{
		// A rejected message calls the delegate synchronously with false and empty text, without
		// starting the coroutine.
		if(statusUpdate.Length > kMaxMessageLength)
		{
			PopupMenu.ShowPopup("TwitterPopup_Header", "TwitterMessageLengthError");
			onCompleteDelegate(false, string.Empty);
			return;
		}

		Twitter_Command_Login._loginWithOauth = true;
		Twitter_Command_PostStatusUpdate._statusUpdate = statusUpdate;
		ExecuteCommandList(_commandPostStatusUpdate, onCompleteDelegate);

	}

	void ExecuteCommandList(Twitter_CommandList commandList, TwitterDelegate onCompleteDelegate)
	{
		// The coroutine runs on this component, so disabling or destroying its GameObject stops
		// the list before the delegate is called.
		StartCoroutine(commandList.Execute(onCompleteDelegate));
	}

	public bool CanUseTweetSheet()
	{
		// Returns false regardless of _canUseTweetSheet.
		return false;
	}

}
