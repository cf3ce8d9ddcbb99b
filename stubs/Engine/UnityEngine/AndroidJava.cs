// Stand-in for the Unity engine's Java bridge (AndroidJavaClass, AndroidJavaObject): calls go to the
// stand-ins of the Java classes the game reaches (Store91.JavaSide); answers come back the way
// UnitySendMessage sends them, by object and method name on the next frame.
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		/// <summary>The Java class (or object's class) this stands for.</summary>
		public string className { get; private set; }

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			Store91.JavaSide.Call(className, methodName, args);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Store91.JavaSide.Call(className, methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return (T)Store91.JavaSide.Call(className, methodName, args);
		}

		public T GetStatic<T>(string fieldName)
		{
			return (T)Store91.JavaSide.GetStatic(className, fieldName);
		}

		/// <summary>
		/// What the Java side's UnitySendMessage(object, method, message) does: on the next frame, sends
		/// the message to the named object found then.
		/// </summary>
		internal static void UnitySendMessage(string objectName, string methodName, string message)
		{
			GameObject target = GameObject.Find(objectName);
			MonoBehaviour owner = target == null ? null : target.GetComponents<MonoBehaviour>().FirstOrDefault();
			if (owner == null)
			{
				Debug.LogWarning("UnitySendMessage: no object " + objectName);
				return;
			}
			EngineLoop.After(0.0001f, owner, () =>
			{
				GameObject receiver = GameObject.Find(objectName);
				if (receiver != null)
				{
					receiver.SendMessage(methodName, message);
				}
			});
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
