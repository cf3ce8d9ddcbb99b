/*
 * Thin wrappers that log each notification request and then call the matching static method on the
 * Android plugin, passing the arguments through unchanged.
 */
using U2D.Mgrs.Log;
using U2D.DesignPattern;
using UnityEngine;

public class NotificationHelper {
	
	/// <summary>
	/// playTime is forwarded as given; nothing here checks or converts it.
	/// </summary>
	public static void Create(int notificationId,string para,long playTime,string title,string message){
		Singleton<LogManager>.Instance.Log(string.Format("Create Notification:\n\tId:{0}\n\tpara:{1}\n\tplayTime:{2}\n\ttitle:{3}\n\tmessage:{4}",notificationId,para,playTime,title,message));
		AndroidPlugin.Instance.CallStatic("notificationCreate",notificationId,para,playTime,title,message);
	}
	
	public static void Cancel(int notificationId){
		Singleton<LogManager>.Instance.Log(string.Format("Cancel Notification:{0}",notificationId));
		AndroidPlugin.Instance.CallStatic("notificationCancel",notificationId);
	}
	
	public static void CancelAll(){
		Singleton<LogManager>.Instance.Log("Cancel All Notification");
		AndroidPlugin.Instance.CallStatic("notificationCancelAll");
	}
}
