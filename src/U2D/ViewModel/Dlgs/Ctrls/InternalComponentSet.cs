/*
 * Maps control type names to factory functions and answers which registered type handles a message
 * id. It asks one throwaway prototype per type, in registration order, and caches each answer. Any
 * registration drops the prototypes and the cache, so the next lookup sees the new set.
 */
using System;
using System.Collections.Generic;

namespace U2D.ViewModel.Dlgs.Ctrls
{
	/// <summary>
	/// 控件类型表：控件类型的完整名称 -> 创建函数。
	/// </summary>
	public class InternalComponentSet
	{
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, Func<string, CmdTarget, CmdTarget>> creators = new Dictionary<string, Func<string, CmdTarget, CmdTarget>>();
		private readonly Dictionary<int, Type> typeForMsg = new Dictionary<int, Type>();
		private List<CmdTarget> prototypes;

		public void RegisterComponent(string typeName, Func<string, CmdTarget, CmdTarget> creator)
		{
			if (!creators.ContainsKey(typeName))
			{
				names.Add(typeName);
			}
			creators[typeName] = creator;
			prototypes = null;
			typeForMsg.Clear();
		}

		/// <summary>创建 typeName 类型的控件；没有登记该类型时返回 null</summary>
		public CmdTarget CreateComponent(string typeName, string name, CmdTarget parent)
		{
			Func<string, CmdTarget, CmdTarget> creator;
			return creators.TryGetValue(typeName, out creator) ? creator(name, parent) : null;
		}

		/// <summary>第一个（按登记顺序）处理消息 id 的控件类型，没有时为 null</summary>
		public Type FindComponentForMsg(int id)
		{
			Type type;
			if (typeForMsg.TryGetValue(id, out type))
			{
				return type;
			}
			if (null == prototypes)
			{
				prototypes = new List<CmdTarget>();
				foreach (string typeName in names)
				{
					// Prototypes are built with an empty name and no parent, so every registered
					// creator must accept those arguments.
					prototypes.Add(creators[typeName](string.Empty, null));
				}
			}
			foreach (CmdTarget prototype in prototypes)
			{
				if (prototype.HandlesMsg(id))
				{
					type = prototype.GetType();
					break;
				}
			}
			// A miss is cached as null too: if no type handles id 40, later calls for 40 return
			// null straight from the cache.
			typeForMsg[id] = type;
			return type;
		}
	}
}
