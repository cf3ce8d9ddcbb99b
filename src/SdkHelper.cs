/*
 * Gives the game one static entry point for platform SDK actions: each SdkHelper method forwards
 * to a matching method on the nested NativeSdk class, and most of those call AndroidSDK. InitSdk
 * is the only method that creates the GameObject carrying the AndroidSDK component. IsLogin and
 * GetChannelID answer locally, and DoCharege sends a message through CommunicateMgr instead of
 * calling AndroidSDK.
 */
using UnityEngine;

public class SdkHelper
    {
        public static void InitSdk()
        {
            SdkHelper.NativeSdk.InitSdk();
        }

        public static void LoginSdk()
        {
            SdkHelper.NativeSdk.LoginSdk();
        }

        public static void ChargeSdk(string uuid, int num)
        {
            SdkHelper.NativeSdk.ChargeSdk(uuid, num);
        }

        public static void ShowToolBar()
        {
            SdkHelper.NativeSdk.ShowToolBar();
        }

        public static void HideToolBar()
        {
            SdkHelper.NativeSdk.HideToolBar();
        }

        public static void ShowPauseSdk()
        {
            SdkHelper.NativeSdk.ShowPauseSdk();
        }

        public static void ExitSdk()
        {
            SdkHelper.NativeSdk.ExitSdk();
        }

        public static bool IsLogin()
        {
            return SdkHelper.NativeSdk.IsLogin();
        }

        public static string GetChannelID()
        {
            return SdkHelper.NativeSdk.GetChannelID();
        }

        public static void DoCharege(int num)
        {
            SdkHelper.NativeSdk.DoCharge(num);
        }

        public class NativeSdk
        {
            public static void InitSdk()
            {
                // Looks the object up by name first, so repeated InitSdk calls reuse one
                // GameObject instead of adding another AndroidSDK component each time.
                if (null == GameObject.Find("91sdk"))
                {
                    GameObject obj = new GameObject("91sdk");
                    obj.AddComponent<AndroidSDK>();
                }
                AndroidSDK.InitSDK();
            }

            public static void LoginSdk()
            {
                AndroidSDK.DoLogin();
            }

            public static void ChargeSdk(string uuid, int num)
            {
                AndroidSDK.DoCharge(uuid, num);
            }

            public static void ShowToolBar()
            {
                AndroidSDK.ShowToolBar();
            }

            public static void HideToolBar()
            {
                AndroidSDK.HideToolBar();
            }

            public static void ShowPauseSdk()
            {
                AndroidSDK.ShowPause();
            }

            public static void ExitSdk()
            {
                AndroidSDK.SDKExit();
            }

            public static bool IsLogin()
            {
                // Reports true without asking AndroidSDK.
                return true;
            }

            public static string GetChannelID()
            {
                // Returns a fixed channel string; no native call is made.
                return "91_android";
            }

            public static void DoCharge(int num)
            {
                // Unlike ChargeSdk, this path passes no uuid and does not touch AndroidSDK; it
                // sends message code 10239 with the amount and a platform tag as arguments.
                U2D.DesignPattern.Singleton<CommunicateMgr>.Instance.SendMessage(10239, new object[] { num, "android" });
            }
        }
    }
