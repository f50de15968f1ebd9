// Stand-in for Prime31's Facebook Android plugin (outside code): sign-in as one stand-in user on a later frame; posts and dialogs print what they would send.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
	public enum HTTPVerb { GET }

	public enum FacebookSessionDefaultAudience { OnlyMe }

	public static class FacebookAndroid
	{
		// The stand-in's own test switch (not Prime31 API): the next login fails.
		public static bool StandInFailNextLogin;

		internal const string UserId = "1000", UserName = "StandInUser";
		internal static bool session;
		static readonly List<object> permissions = new List<object>();

		/// <summary>
		/// Does nothing here; Prime31's init sets up the Facebook SDK.
		/// </summary>
		public static void init(bool printDebug) { }

		public static bool isSessionValid() { return session; }

		public static List<object> getSessionPermissions() { return new List<object>(permissions); }

		public static void login()
		{
			bool fail = StandInFailNextLogin;
			StandInFailNextLogin = false;
			NativeSide.Later(() =>
			{
				if (fail) { FacebookManager.loginFailed("The user cancelled the login"); return; }
				session = true;
				permissions.Clear();
				permissions.Add("basic_info");
				Console.WriteLine("[Facebook] login: " + UserName + " (" + UserId + ")");
				FacebookManager.sessionOpened();
			});
		}

		public static void logout()
		{
			session = false;
			permissions.Clear();
		}

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
		{
			NativeSide.Later(() =>
			{
				if (!session) { FacebookManager.reauthorizationFailed("No session"); return; }
				// Every permission asked for is granted at once, with none of the dialog the
				// device shows.
				foreach (string p in permissions) if (!FacebookAndroid.permissions.Contains(p)) FacebookAndroid.permissions.Add(p);
				FacebookManager.reauthorizationSucceeded();
			});
		}

		public static void showDialog(string dialogType, Dictionary<string, string> options)
		{
			Console.WriteLine("[Facebook] dialog " + dialogType + ": " + string.Join(", ", options.Select(o => o.Key + "=" + o.Value)));
		}
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<string> loginFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<string> reauthorizationFailedEvent;

		internal static void sessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
		internal static void loginFailed(string error) { if (loginFailedEvent != null) loginFailedEvent(error); }
		internal static void reauthorizationSucceeded() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
		internal static void reauthorizationFailed(string error) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(error); }
	}

	// The Graph API side, answered on a later frame.
	public class Facebook
	{
		static readonly Facebook mInstance = new Facebook();
		public static Facebook instance { get { return mInstance; } }

		public void getAppAccessToken(string appId, string appSecret, Action<string> completionHandler)
		{
			// A fixed token comes back without asking Facebook for one, as the real call does.
			NativeSide.Later(() => completionHandler("StandInAppToken"));
		}

		// "me" is the stand-in user.
		public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
		{
			NativeSide.Later(() =>
			{
				if (!FacebookAndroid.session) completionHandler("No session", null);
				else completionHandler(null, new Hashtable { { "id", FacebookAndroid.UserId }, { "name", FacebookAndroid.UserName } });
			});
		}

		public void postMessage(string message, Action<string, object> completionHandler)
		{
			Console.WriteLine("[Facebook] post: " + message);
			NativeSide.Later(() => completionHandler(null, new Hashtable { { "id", FacebookAndroid.UserId + "_1" } }));
		}
	}
}
