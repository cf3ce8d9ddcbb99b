/*
 * Keeps loaded resources by name in one shared dictionary. Replacing an entry lets the old entry's
 * own strategy release it, and reads cast the stored object to the requested type.
 */
using System.Collections.Generic;
using U2D.DesignPattern;

namespace U2D.LoadRes.Context
{
	/// <summary>
	/// 按名称缓存已下载（或已解析）的资源，如 basePath、version、各文本文件的内容。
	/// </summary>
	public class U2dLoadResCache : Singleton<U2dLoadResCache>
	{
		private readonly Dictionary<string, LoadedResContext> resources = new Dictionary<string, LoadedResContext>();

		/// <summary>注册资源，替换同名的旧资源</summary>
		public void RegisterResource(string name, LoadedResContext ctx)
		{
			LoadedResContext old;
			// Registering the very same context again releases nothing; only a different previous
			// context is released.
			if (resources.TryGetValue(name, out old) && old != ctx)
			{
				old.Strategy.OnRelease(old);
			}
			resources[name] = ctx;
		}

		public bool IsResourceExist(string name)
		{
			return resources.ContainsKey(name);
		}

		/// <summary>取资源；没有该名称时返回 default(T)</summary>
		public T GetResource<T>(string name)
		{
			LoadedResContext ctx;
			if (!resources.TryGetValue(name, out ctx))
			{
				return default(T);
			}
			return (T)ctx.Resource;
		}
	}
}
