/*
 * Wraps a message result as an immutable object, with shared instances for common values and a
 * direct cast when reading the value back.
 */
using UnityEngine;

namespace U2D.ViewModel.Dlgs.Ctrls
{
	/// <summary>
	/// 控件消息的返回值。
	/// </summary>
	public class CtlMsgObject
	{
		public static readonly CtlMsgObject Null = new CtlMsgObject(null);
		public static readonly CtlMsgObject True = new CtlMsgObject(true);
		public static readonly CtlMsgObject False = new CtlMsgObject(false);
		public static readonly CtlMsgObject Zero = new CtlMsgObject(0);
		public static readonly CtlMsgObject Empty = new CtlMsgObject(string.Empty);
		public static readonly CtlMsgObject Vector2One = new CtlMsgObject(Vector2.one);

		private readonly object value;

		private CtlMsgObject(object value)
		{
			this.value = value;
		}

		public static CtlMsgObject Create(object value)
		{
			return new CtlMsgObject(value);
		}

		/// <summary>返回值；没有值时返回 default(T)</summary>
		public T GetValue<T>()
		{
			if (null == value)
			{
				return default(T);
			}
			// A plain unboxing cast: Zero holds an int, so GetValue<int>() gives 0 but
			// GetValue<float>() throws InvalidCastException.
			return (T)value;
		}
	}
}
