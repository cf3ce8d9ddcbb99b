/*
 * Holds IElement objects in fixed slots, with a parallel flag array that marks each slot legal or
 * illegal. Adding needs a slot that is both empty and legal, either given by the caller or found
 * by scanning from index 0. The element is then told its container and slot. Removing resets these
 * to null and 0. Dispose disposes every stored element and drops both arrays, so no method may be
 * called afterwards.
 */
using System;
using UnityEngine;

public class MyContainer {
	/// <summary>
	/// Illegal is also the failure result of both AddObject overloads.
	/// </summary>
	private const int Illegal = -1;
	private const int Legal = 0;
	private IElement[] elementArr;
	private int[] legalFlag;
	public ContainerType containerType;
	public int length;
	public MyContainer (ContainerType type, int capacity)
	{
				length = capacity;
				containerType = type;
				elementArr = new IElement[capacity];
				legalFlag = new int[capacity];
				for (int i=0; i<legalFlag.Length; i++) {
						legalFlag[i] = Legal;		//默认为合法
				}
	}

	//必须先释放所有内部元素，再释放容器
	public void Dispose ()
	{
				foreach (IElement elem in elementArr) {
						if (elem != null) {
								elem.Dispose ();
						}
				}
				elementArr = null;
				legalFlag = null;
	}

	/// <summary>
	/// 指定索引位置来增加对象
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="ob">Ob.</param>
	/// <param name="pos">Position.</param>
	/// 返回增加成功的位置，失败返回-1;
	public int AddObject (IElement ob, int pos)
	{
				//增加对象前，如果已有对象，则索引无效，返回-1
				if (elementArr [pos] != null ||!IsLegalPos (pos)) {
						return Illegal;
				}
				// pos must be within 0 to length-1, because the check above indexes the array
				// before testing legality.
				elementArr [pos] = ob;
				ob.SetContainer (this);
				ob.SetPosition (pos);
				return pos;
	}

		/// <summary>
		/// 自动寻找可用空间，来增加对象
		/// </summary>
		/// <param name="ob">Ob.</param>
		/// 返回增加成功的索引，失败返回-1;
	public int AddObject (IElement ob)
	{
				int idleIndex = FindIdlePlace ();
				if (idleIndex == Illegal) {
						return Illegal;
				}
				return AddObject (ob, idleIndex);
	}

	/// <summary>
	/// Returns the lowest empty legal index, or -1 if there is none; GetIdleAmount counts the same
	/// slots.
	/// </summary>
	public int FindIdlePlace ()
	{
				for (int i=0; i<elementArr.Length; i++) {
						if (elementArr [i] == null&&IsLegalPos (i)) {
								return i;
						}
				}
				return -1;
	}
		

	public IElement GetElement (int pos)
	{
				return elementArr [pos];
	}

	public int GetIdleAmount ()
	{
				int cnt = 0;
				for (int i=0; i<elementArr.Length; i++) {
						if (elementArr [i] == null && IsLegalPos (i)) {
								cnt++;
						}
				}
				return cnt;
	}

	public bool IsLegalPos (int pos)
	{
				return legalFlag [pos] == Legal;
	}

	/// <summary>
	/// 判断某段位置是否合法
	/// </summary>
	/// <returns><c>true</c> if this instance is legal pos the specified startPos endPos; otherwise, <c>false</c>.</returns>
	/// <param name="startPos">Start position.</param>
	/// <param name="endPos">End position.</param>
	public bool IsLegalPos (int startPos, int endPos)
	{
				// Both ends are inclusive: startPos 2 and endPos 4 check slots 2, 3 and 4. If
				// startPos is above endPos, nothing is checked and the result is true.
				if (startPos < 0 || endPos >= legalFlag.Length) {
						return false;
				}
				for(int i=startPos; i<=endPos; i++)
				{
					if(!IsLegalPos(i))
					{
						return false;
					}
				}
				return true;
	}

	/// <summary>
	/// 将一段容器标志为不合法
	/// </summary>
	/// <param name="startPos">Start position.</param>
	/// <param name="endPos">End position.</param>
		public void MarkIllegalPos (int startPos, int endPos)
	{
				// An out-of-range request is silently ignored. Marking a slot illegal does not
				// remove an element already stored there.
				if (startPos < 0 || endPos >= legalFlag.Length) {
						return;
				}
				for (int i=startPos; i<=endPos; i++) {
						legalFlag [i] = Illegal;
				}
	}
	/// <summary>
	/// 将一段容器标志为合法
	/// </summary>
	/// <param name="startPos">Start position.</param>
	/// <param name="endPos">End position.</param>
		public void MarkLegalPos (int startPos, int endPos)
	{
				if (startPos < 0 || endPos >= legalFlag.Length) {
						return;
				}
				for (int i=startPos; i<=endPos; i++) {
						legalFlag [i] = Legal;
				}
	}

	/// <summary>
	/// 移除对象
	/// </summary>
	/// <param name="pos">Position.</param>
	/// 将元素设成空，表示什么都没有
	public void RemoveObject (int pos)
	{
				if (pos < 0 ||pos >= elementArr.Length|| elementArr [pos] == null) {
						return;		//移除之前就是空
				}
				elementArr [pos].SetContainer (null);
				elementArr [pos].SetPosition (0);
				elementArr [pos] = null;
	}

	public void RemoveObject (IElement ob)
	{
				// Relies on the position the element reports, and removes only if that slot holds
				// an equal element.
				int pos = ob.GetPosition ();
				if (elementArr [pos] == null || !elementArr [pos].Equals (ob)) {
						return;		//如果容器中对此元素的索引记录为N,而它的N位置记录的元素却并非自己，说明记录有误，则放弃移除操作
				}
				RemoveObject (pos);
	}

	public string SavetoText ()
	{
				return string.Empty;
	}
}
