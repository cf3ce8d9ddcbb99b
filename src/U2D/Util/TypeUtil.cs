using System;

namespace U2D.Util
{
	/// <summary>
	/// 按名称查找类型。
	/// </summary>
	public static class TypeUtil
	{
		/// <summary>在已加载的程序集中查找完整名称为 typeName 的类型，找不到时为 null</summary>
		public static Type GetType(string typeName)
		{
			Type type = Type.GetType(typeName);
			if (null != type)
			{
				return type;
			}
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = assembly.GetType(typeName);
				if (null != type)
				{
					return type;
				}
			}
			return null;
		}
	}
}
