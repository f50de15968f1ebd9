/*
 * Runs Facebook login, permission and posting steps as chains of commands, each chain executed
 * step by step inside a Unity coroutine. An FB_CommandList goes through its commands in order. For
 * each one it attaches its own success and fail callbacks with Start, calls Execute, checks once
 * per frame until a callback fires or the timeout passes, then detaches with Stop. The first
 * failure ends the chain. Commands report either through plugin events they subscribe to in Enable
 * or through callbacks they hand to the plugin. Static state is shared by the commands: the user
 * id, and two publish-permission flags refreshed whenever a session opens. The four ready-made
 * lists are built once in the static constructor.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31;

/// <summary>
/// This class manages executing the login script, getting the user profile/name, and posting to the
/// user's wall.
/// </summary>
public class SellariaFacebookWrapper
{
	/// <summary>
	/// Each list keeps its own progress flags, so one list should be driven by only one coroutine
	/// at a time.
	/// </summary>
	public static FB_CommandList CommandLogin { get { return _commandLogin; } }
	public static FB_CommandList CommandLoginAndAuthorizePublish { get { return _commandLoginAndAuthorizePublish; } }
	public static FB_CommandList CommandPostScore { get { return _commandPostScore; } }
	public static FB_CommandList TestCommandPostScore { get { return _testCommandPostScore; } }

	///////////////////////////////////////////////////////////////////////////////////////////////
//VARIABLES:

	private const string kAppID = "YOUR_FACEBOOK_APP_ID";
	private const string kAppSecret = "YOUR_FACEBOOK_APP_SECRET";
	/// <summary>
	/// Limit in seconds per command, measured by adding Time.deltaTime after each per-frame check.
	/// </summary>
	private const float kf_TimeOut = 5.0f;

	/// <summary>
	/// Invoked once when a list ends, on success and failure alike, with no outcome passed; callers
	/// that need the outcome must query state such as isSessionValid themselves.
	/// </summary>
	public delegate void ExecutionCompleteDelegate ();

	/// <summary>
	/// Set by the sessionOpenedEvent handler registered in the static constructor; the reauthorize
	/// command skips its request only when both flags are true.
	/// </summary>
	private static bool _hasPublishPermission = false;
	private static bool _hasPublishActions = false;
	
	/// <summary>
	/// Filled by FB_Command_GetUserID from the graph response's "id" field and later read by
	/// FB_Command_PostMessage for logging.
	/// </summary>
	private static string _userId = string.Empty;

	private static FB_CommandList _commandLogin = null;
	private static FB_CommandList _commandLoginAndAuthorizePublish = null;
	private static FB_CommandList _commandPostScore = null;
	private static FB_CommandList _testCommandPostScore = null;

	public class FB_CommandList
	{
		/// <summary>
		/// The order of this list is the execution order; later commands rely on earlier ones, such
		/// as login before the user-id request.
		/// </summary>
		public List<FB_Command> _commandList = null;

		private bool _success = false;
		private bool _fail = false;
		private string _error = string.Empty;

		public FB_CommandList(FB_Command[] commandList)
		{
			// Copies the array, so changing the caller's array afterwards does not alter the list.
			_commandList = new List<FB_Command>(commandList);
		}

		/// <summary>
		/// A failure skips the rest of the list; for example, if GetUserID fails in the four-step
		/// publish list, reauthorization never runs, but the completion delegate is still called.
		/// </summary>
		public IEnumerator Execute(ExecutionCompleteDelegate executionCompleteDelegate)
		{
			Debug.Log ("////////////////////////////\n");
			Debug.Log ("////////////////////////////\n");
			Debug.Log ("\n");
			Debug.Log ("START EXECUTING FACEBOOK COMMANDS\n");
			Debug.Log ("\n");

			foreach(FB_Command currentCommand in _commandList)
			{
				// Reset for every command, so the previous command's success cannot end this
				// command's wait at once.
				_success = false;
				_fail = false;

				float totalTime = 0.0f;

				// Start must come before Execute because Execute can report synchronously, as
				// login does when the session is already valid; without attached callbacks that
				// report would be dropped and the command would time out.
				currentCommand.Start(OnSuccess, OnFail);

				Debug.Log ("**********************************\n");
				Debug.Log ("\n");
				Debug.Log (string.Format ("FB_COMMAND Execute {0}\n", currentCommand.GetType()));
				currentCommand.Execute();

				// Waits until the command reports or kf_TimeOut seconds pass; a command that never
				// reports is then treated as failed.
				while(_success == false && _fail == false)
				{
					if(totalTime >= kf_TimeOut)
					{
						OnFail("Timed out");
						break;
					}
					// One check per frame; at 60 frames per second the 5-second limit is reached
					// after about 300 checks.
					yield return new WaitForEndOfFrame();
					totalTime += Time.deltaTime;
				}

				// Detaching here means a late plugin event cannot set the flags while the next
				// command is waiting.
				currentCommand.Stop();

				if(_fail == true)
				{
					Debug.Log (string.Format ("!!!FB_COMMAND {0} FAILED with error{1}\n", currentCommand.GetType(), _error));
					Debug.Log ("Facebook Error -- : " + _error);
					break;
				}

				Debug.Log ("\n");
				Debug.Log ("**********************************\n");
			}

			Debug.Log ("\n");
			Debug.Log ("DONE EXECUTING FACEBOOK COMMANDS\n");
			Debug.Log ("\n");
			Debug.Log ("////////////////////////////\n");
			Debug.Log ("////////////////////////////\n");
			// Reached after the last command or after the first failure.
			executionCompleteDelegate();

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

	////////////////////////////////////////////////////////////////////////////////////////////////////////

	public abstract class FB_Command
	{
	public delegate void OnSuccessDelegate ();
	public delegate void OnFailDelegate (string error);

	public OnSuccessDelegate AttachedOnSuccessDelegate = null;
	public OnFailDelegate AttachedOnFailDelegate = null;
		
		public abstract void Execute();

		/// <summary>
		/// Does nothing beyond logging while the delegates are null, that is before Start or after Stop.
		/// </summary>
		protected virtual void Success ()
		{
			Debug.Log ("FACEBOOK COMMAND SUCCESS\n");
			if(AttachedOnSuccessDelegate != null)
				AttachedOnSuccessDelegate();
		}
		protected virtual void Fail (string error)
		{
			Debug.Log ("FACEBOOK COMMAND FAIL\n");
			if(AttachedOnFailDelegate != null)
				AttachedOnFailDelegate(error);
		}

		/// <summary>
		/// The delegates are assigned before Enable subscribes to events, so a handler that fires
		/// at once can already report.
		/// </summary>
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

		/// <summary>
		/// Commands that report through plugin callbacks instead of events leave these two empty.
		/// </summary>
		protected abstract void Enable();
		protected abstract void Disable();
	}

	public class FB_Command_Login : FB_Command
	{
		public override void Execute ()
		{
			// An already-open session succeeds synchronously, without showing the login UI.
			if(isSessionValid())
			{
				Success();
				return;
			}

			FacebookAndroid.login();
		}

		protected override void Enable ()
		{
			// The static constructor's permission handler was subscribed earlier, so it updates
			// the publish flags before this Success reports login to the list.
			FacebookManager.sessionOpenedEvent += Success;
			FacebookManager.loginFailedEvent += Fail;
		}

		protected override void Disable()
		{
			FacebookManager.sessionOpenedEvent -= Success;
			FacebookManager.loginFailedEvent -= Fail;
		}
	}

	public class FB_Command_ReauthorizeWithPublishPermissions : FB_Command
	{
		public override void Execute ()
		{
			// Both permissions are needed to skip; for example, a session holding publish_actions
			// without publish_stream still requests both.
			if (_hasPublishPermission && _hasPublishActions)
			{
				Success();
				return;
			}

			string[] permissionsRequired = new string[] { "publish_actions", "publish_stream" };
			FacebookAndroid.reauthorizeWithPublishPermissions (permissionsRequired, FacebookSessionDefaultAudience.OnlyMe);
		}

		protected override void Enable ()
		{
			FacebookManager.reauthorizationFailedEvent += Fail;
			FacebookManager.reauthorizationSucceededEvent += Success;
		}

		protected override void Disable()
		{
			FacebookManager.reauthorizationFailedEvent -= Fail;
			FacebookManager.reauthorizationSucceededEvent -= Success;
		}
	}

	public class FB_Command_GetAppAccessToken : FB_Command
	{
		public override void Execute ()
		{
			// The result arrives through this callback; if it comes after the timeout, Stop has
			// already cleared the delegates and Success or Fail only logs.
			Facebook.instance.getAppAccessToken(kAppID, kAppSecret, (string token) => {
				Debug.Log("app access token retrieved");

				if(string.IsNullOrEmpty(token))
				{
					Fail ("Token is null");
				}
				else
				{
					Success();
				}

			});
		}

		protected override void Enable ()
		{
		}

		protected override void Disable()
		{
		}
	}

	public class FB_Command_GetUserID : FB_Command
	{
		public override void Execute ()
		{
			Facebook.instance.graphRequest("me", HTTPVerb.GET, (string error, object obj) => {

				// A transport error and an empty response both fail with the same user-facing
				// message.
				if(error != null || obj == null)
				{
					Fail("Unable to access Facebook, please go to Settings and reconnect");
					return;
				}

				var result = obj as Hashtable;
				
				// Overwrites the shared id before it is checked, so an empty id can remain stored
				// after this command fails.
				_userId = result["id"].ToString();
				
				Debug.Log ("me Graph Request finished: ");
				Utils.logObject(result);

				if(string.IsNullOrEmpty(_userId))
					Fail ("error");
				else
				{
					// Analytics receives the id only when it is non-empty.
					AnalyticsEvent.SendUserInfo(_userId, "Facebook");
					Success();
				}

			});
		}

		protected override void Enable ()
		{
		}
		
		protected override void Disable()
		{
		}
	}

	public class FB_Command_PostScore : FB_Command
	{

		/// <summary>
		/// Static fields shared by every PostScore instance; they must be set before the list runs
		/// and fill the dialog's link, name and description.
		/// </summary>
		public static string Title;
		public static string Message;
		public static string Link;

		public System.Action<string, object> _handler;

		public FB_Command_PostScore()
		{
			_handler = new System.Action<string, object>(Handle);
		}
		
		public void Handle(string error, object result)
		{
			if(error != null)
			{
				Debug.LogError(error);
			}
			else
			{
				Utils.logObject (result);
			}
		}

		public override void Execute ()
		{
			int totalScore = GameData.Instance.CurrentRunData.TotalScore;
			string nameMinigame = GameManager.GetMinigameName (GameManager.CurrentMinigame);

			Dictionary<string, string> parameters;
			parameters = new Dictionary<string, string>() {
				{"link", Link},
				{"name", Title},
				{"description", Message},
				{ "caption", " " },
				{ "picture", "http://cdn.galrolio.example/monstersu/Mike_GooglePlayAppIcon_512x512.png" }
			};

			String sendStreamString = "stream" + ".publish";
			FacebookAndroid.showDialog(sendStreamString, parameters);

			// Success is reported right after the dialog is requested, so the list does not wait
			// for the user to post or cancel.
			Success();
		}

		protected override void Enable ()
		{
		}
		
		protected override void Disable()
		{
		}
	}

	public class FB_Command_TestPostScore : FB_Command
	{
		public System.Action<string, object> _handler;
		public FB_Command_TestPostScore()
		{
			_handler = new System.Action<string, object>(Handle);
		}
		
		public void Handle(string error, object result)
		{
			if(error != null)
			{
				Debug.LogError(error);
			}
			else
			{
				Utils.logObject (result);
			}
		}

		public override void Execute ()
		{
			int totalScore = 100;
			string minigameName = "Catch Belnono";

			Dictionary<string, string> parameters;
			parameters = new Dictionary<string, string>() {
				{ "link", "http://www.facebook.com/CyteraMobile" },
				{ "redirect_uri", "http://www.facebook.com/CyteraMobile" },
				{ "name", "Highscore" },
				{ "description", "I just got a score of " + totalScore.ToString() + " in " + minigameName + "! Can you beat my highscore?" }
			};

			FacebookAndroid.showDialog("stream publish", parameters);

			Success();
		}

		protected override void Enable ()
		{
		}
		
		protected override void Disable()
		{
		}
	}

	public class FB_Command_PostMessage : FB_Command
	{
		
		public System.Action<string, object> _handler;
		public FB_Command_PostMessage()
		{
			_handler = new System.Action<string, object>(Handle);
		}
		
		public void Handle(string error, object result)
		{
			if(error != null)
			{
				Debug.LogError(error);
			}
			else
			{
				Utils.logObject (result);
			}
		}

		public override void Execute ()
		{
			Debug.Log (string.Format ("postScore _userId:{0}\n", _userId));
			// Neither this call nor _handler invokes Success or Fail, so inside a command list
			// this step ends only through the timeout, which counts as a failure.
			Facebook.instance.postMessage("message", _handler);
		}

		protected override void Enable ()
		{
		}
		
		protected override void Disable()
		{
		}
	}

	public class FB_Command_ShowDialog : FB_Command
	{
		
		public System.Action<string, object> _handler;
		public FB_Command_ShowDialog()
		{
			_handler = new System.Action<string, object>(Handle);
		}
		
		public void Handle(string error, object result)
		{
			if(error != null)
			{
				Debug.LogError(error);
			}
			else
			{
				Utils.logObject (result);
			}
		}
		
		public override void Execute ()
		{
			Dictionary<string, string> parameters;
			parameters = new Dictionary<string, string>() 
			{
				{ "link", "https://developers.facebook.com/docs/reference/dialogs/" },
				{ "redirect_uri", "http://www.facebook.com/CyteraMobile" },
				{ "name", "Highscore" },
				{ "caption", "the caption for the image is here" },
				{ "description", "I just got a highscore" }
			};
			
			FacebookAndroid.showDialog("stream publish", parameters);

			// As with the other dialog commands, success is reported as soon as the dialog is
			// requested.
			Success();
		}
		
		protected override void Enable ()
		{
		}
		
		protected override void Disable()
		{
		}
	}

////////////////////////////////////////////////////////////////////////////////////////////////////////

//INITIALIZATION:

	static SellariaFacebookWrapper()
	{
		Debug.Log ("SellariaFacebookWrapper static constructor\n");
		// Runs once, on first use of the class, before any list or static flag is touched.
		FacebookAndroid.init(true);
		Debug.Log ("FacebookAndroid.init()\n");

		// Registered for the whole life of the class and run on every session open, including
		// opens started by commands.
		FacebookManager.sessionOpenedEvent += () => {
			List<object> permissions = FacebookAndroid.getSessionPermissions();
			
			// A null permission list leaves both flags false, which makes the reauthorize command
			// send its request.
			_hasPublishPermission = (permissions != null && permissions.Contains ("publish_stream"));
			_hasPublishActions = (permissions != null && permissions.Contains ("publish_actions"));
			
			Debug.Log (string.Format ("_hasPublishPermission {0}\n", _hasPublishPermission));
			Debug.Log (string.Format ("_hasPublishActions {0}\n", _hasPublishActions));
		};

		_commandLogin = new FB_CommandList(new FB_Command[]
		{
			new FB_Command_Login()
		});

		// Publish permissions are requested only after login, the app token and the user id have
		// all succeeded.
		_commandLoginAndAuthorizePublish = new FB_CommandList(new FB_Command[]
		{
			new FB_Command_Login(),
			new FB_Command_GetAppAccessToken(),
			new FB_Command_GetUserID(),
			new FB_Command_ReauthorizeWithPublishPermissions()
		});
		
		// Same prefix as the publish list, followed by the post; FB_Command_PostScore's Title,
		// Message and Link must be set before running it.
		_commandPostScore = new FB_CommandList (new FB_Command[]
           {
			new FB_Command_Login(),
			new FB_Command_GetAppAccessToken(),
			new FB_Command_GetUserID(),
			new FB_Command_ReauthorizeWithPublishPermissions(),
			new FB_Command_PostScore()
        });

		_testCommandPostScore = new FB_CommandList (new FB_Command[]
		{
			new FB_Command_Login(),
			new FB_Command_GetAppAccessToken(),
			new FB_Command_GetUserID(),
			new FB_Command_ReauthorizeWithPublishPermissions(),
			new FB_Command_TestPostScore()
		});
	}

//OPERATIONS:

	public static bool isSessionValid()
	{
		return FacebookAndroid.isSessionValid();
	}

	public static void Logout()
	{
		// Logout does not clear _userId or the permission flags; the flags are refreshed on the
		// next session open and the id by GetUserID.
		FacebookAndroid.logout();
	}
}
