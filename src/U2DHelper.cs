using UnityEngine;

/// <summary>
/// 不随场景销毁的 MonoBehaviour，供非 MonoBehaviour 的代码启动协程。
/// </summary>
public class U2DHelper : MonoBehaviour
{
	private static U2DHelper instance;

	public static U2DHelper Instance
	{
		get
		{
			if (null == instance)
			{
				GameObject go = new GameObject("U2DHelper");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<U2DHelper>();
			}
			return instance;
		}
	}
}
