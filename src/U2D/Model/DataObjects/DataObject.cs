/*
 * Base record for table data: ClassId and Type are fixed at construction, and LoadObjectMgr keys
 * objects by the former and groups them by the latter. LoadObjectMgr builds subclasses with one
 * int argument, so each subclass needs a one-int constructor that supplies the type to this one.
 */
using UnityEngine;
using System;
using U2D.Model;
using U2D.Model.Clone;
using U2D.Model.DataObjects;
using U2D.Model.Feature;
using U2D.Model.Feature.Common;
using U2D.Mgrs;
using U2D.Kernel;
using U2D.DesignPattern;
using U2D.Mgrs.Log;

namespace U2D.Model.DataObjects
{
	public class DataObject {
		private int _classId;
		private int _type;

		public DataObject(int classId,int type){
			_classId = classId;
			_type = type;
		}

		/// <summary>
		/// 对此数据对象进行必要的初始化。
		/// 在LoadObjectMgr中创建这个对象之后，所有数据初始化完成，
		/// 最后回调这个方法。
		/// </summary>
		public virtual void Init(){}

		/// <summary>
		/// 此类的ID，具有唯一性。从LoadObjectMgr中可以通过ID获得对象。
		/// </summary>
		public int ClassId {get{return _classId;}}
		/// <summary>
		/// 此类的类型，多个对象可以共享一种类型。
		/// 类型的作用是可以从LoadObjectMgr中获得某种类型的所有DataObject。
		/// </summary>
		public int Type {get{return _type;}}
	}
}
