/*
 * Lazily creates the single helper component, on the startup object or on a new persistent object,
 * and ticks TimerUtil from its per-frame Update.
 */
using U2D.Kernel;
using U2D.Util;
using UnityEngine;

/// <summary>
/// 全局的MonoBehaviour：静态代码在它上面运行协程，它每帧驱动TimerUtil。
/// 它挂在启动组件U2dStartup的对象上（该对象跨场景保留）；没有启动组件时挂在一个新建的保留对象上。
/// </summary>
public class U2DHelper : MonoBehaviour
{
	private static U2DHelper instance;

	public static U2DHelper Instance
	{
		get
		{
			// Unity's == treats a destroyed component as null, so a helper that has been destroyed
			// is recreated on the next access.
			if (instance == null)
			{
				U2dStartup startup = FindObjectOfType(typeof(U2dStartup)) as U2dStartup;
				GameObject go = startup != null ? startup.gameObject : new GameObject("U2DHelper");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<U2DHelper>();
			}
			return instance;
		}
	}

	private void Update()
	{
		TimerUtil.Update();
	}
}
