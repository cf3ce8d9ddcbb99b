// Stand-in for the Java side that the game reaches through AndroidJavaClass: the 91 store SDK in
// the Unity activity (initSDK, accountLogin, charge, ...) and the game's Android plugin
// (notifications, OpenUDID). Answers go back through UnitySendMessage to the object "91sdk".
using System;
using UnityEngine;

namespace Store91
{
	/// <summary>What the store's own login screen would answer; the Player sets these from its options.</summary>
	public static class Settings
	{
		public static string Account = "player";
		public static string Session = "session";
		public static string Nickname = "player";

		/// <summary>Whether the store takes payment on a charge: never, unless a test sets it.</summary>
		public static bool Paid;
	}

	internal static class JavaSide
	{
		private const string SdkObject = "91sdk";

		internal static object GetStatic(string className, string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
			{
				return new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			}
			throw new NotSupportedException(className + "." + fieldName);
		}

		internal static object Call(string className, string methodName, object[] args)
		{
			switch (methodName)
			{
				case "initSDK":
					AndroidJavaObject.UnitySendMessage(SdkObject, "GetInitSDKResultNormal", string.Empty);
					return null;
				case "accountLogin":
					// status=1: logged in, with the fields the client reads.
					AndroidJavaObject.UnitySendMessage(SdkObject, "OnLoginResult", string.Format("status=1&uin={0}&session={1}&nick={2}&token={1}", Settings.Account, Settings.Session, Settings.Nickname));
					return null;
				case "charge":
					// args[0] is "orderId&num"; the stand-in takes no payment unless a test sets Paid.
					string orderId = ((string)args[0]).Split('&')[0];
					AndroidJavaObject.UnitySendMessage(SdkObject, "OnChargeResult", (Settings.Paid ? "status=1" : "status=0") + "&orderId=" + orderId);
					return null;
				case "ExitSDK":
					AndroidJavaObject.UnitySendMessage(SdkObject, "OnExitSDK", string.Empty);
					return null;
				case "OpenUdidIsInitialized":
					return true;
				case "OpenUdidGet":
					return "0123456789abcdef0123456789abcdef01234567";
				default:
					// setDebugMode, showToolBar, showPause, logout, notificationCreate/Cancel/CancelAll...: nothing to show.
					return null;
			}
		}
	}
}
