using System;
using System.Collections.Generic;

namespace U2D.ViewModel.Dlgs.Ctrls.Context
{
	/// <summary>
	/// 控件创建、清理时传递的上下文：按类型存放若干值，如 CtlCleanupContext。
	/// </summary>
	public class CtlContext
	{
		private readonly Dictionary<Type, object> values = new Dictionary<Type, object>();

		public CtlContext()
		{
		}

		public CtlContext(params object[] values)
		{
			foreach (object v in values)
			{
				SetValue(v);
			}
		}

		public void SetValue(object value)
		{
			values[value.GetType()] = value;
		}

		/// <summary>取 T 类型的值；没有时返回一个默认的 T</summary>
		public T GetValue<T>() where T : new()
		{
			object v;
			if (values.TryGetValue(typeof(T), out v))
			{
				return (T)v;
			}
			return new T();
		}
	}
}
