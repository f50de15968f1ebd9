// Stand-in for Prime31's Twitter Android plugin (outside code): sign-in as one stand-in user on a later frame; a post prints what it would send.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class TwitterAndroid
	{
		// The stand-in's own test switch (not Prime31 API): the next login fails.
		public static bool StandInFailNextLogin;
		// The stand-in's own test switch (not Prime31 API): the next requests answer Twitter's internal error 131.
		public static int StandInInternalErrors;

		const string UserId = "1000", UserName = "StandInUser";
		static bool loggedIn;
		static int lastTweet;

		public static void init(string consumerKey, string consumerSecret) { }

		public static bool isLoggedIn() { return loggedIn; }

		public static void logout() { loggedIn = false; }

		public static void showLoginDialog()
		{
			bool fail = StandInFailNextLogin;
			StandInFailNextLogin = false;
			NativeSide.Later(() =>
			{
				if (fail) { TwitterAndroidManager.loginDidFail("The user cancelled the login"); return; }
				loggedIn = true;
				Console.WriteLine("[Twitter] login: " + UserName + " (" + UserId + ")");
				TwitterAndroidManager.loginDidSucceed(UserName);
			});
		}

		// The verify_credentials request: the user's account.
		public static void getCredentials()
		{
			Request(new Dictionary<string, object> { { "id_str", UserId }, { "screen_name", UserName } });
		}

		public static void postUpdate(string update)
		{
			Console.WriteLine("[Twitter] post: " + update);
			Request(new Dictionary<string, object> { { "id_str", (++lastTweet).ToString() }, { "text", update } });
		}

		static void Request(Dictionary<string, object> result)
		{
			if (StandInInternalErrors > 0)
			{
				StandInInternalErrors--;
				result = new Dictionary<string, object> { { "errors", new Dictionary<string, object> { { "code", 131L } } } };
			}
			NativeSide.Later(() =>
			{
				if (loggedIn) TwitterAndroidManager.requestSucceeded(result);
				else TwitterAndroidManager.requestFailed("Not logged in");
			});
		}
	}

	public static class TwitterAndroidManager
	{
		public static event Action<string> loginDidSucceedEvent;
		public static event Action<string> loginDidFailEvent;
		public static event Action<object> requestSucceededEvent;
		public static event Action<string> requestFailedEvent;

		internal static void loginDidSucceed(string username) { if (loginDidSucceedEvent != null) loginDidSucceedEvent(username); }
		internal static void loginDidFail(string error) { if (loginDidFailEvent != null) loginDidFailEvent(error); }
		internal static void requestSucceeded(object result) { if (requestSucceededEvent != null) requestSucceededEvent(result); }
		internal static void requestFailed(string error) { if (requestFailedEvent != null) requestFailedEvent(error); }
	}
}
