/*
 * Loads read-only DataObject records from CSV tables and builds Clone.Basic instances from them.
 * Init creates the maps, registers a field setter for each supported field type, and subscribes
 * LoadAllBasicObject to MgrSchedule.mgrPostInit, so SetDataObjectCSV and any
 * RegisterSetValueMethod call must happen before that event fires. Loading reads an index table
 * whose rows name a DataObject type and its data table. It builds one object per data row by
 * reflection, fills public fields from the columns, then stores the object by ClassId in objects
 * and by its Type value in typeToAll. CloneObject later checks that the ClassId exists and invokes
 * the target type's single-int constructor.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.Kernel;
using U2D.Mgrs;
using U2D.Model;
using U2D.Model.Clone;
using U2D.Model.DataObjects;
using U2D.Model.Feature.Common;
using System.Reflection;
using U2D.Mgrs.Log;
using U2D.Util;

namespace U2D.Mgrs
{
    /// <summary>
    /// 管理可以读取csv的DataObject对象。
    /// </summary>
    public class LoadObjectMgr : BaseMgrSingleton<LoadObjectMgr>
    {
        //基础对象
        private Dictionary<int, DataObject> objects;
        /// <summary>
        /// Groups loaded objects by their DataObject.Type value, so many ClassIds can share one
        /// list.
        /// </summary>
        private Dictionary<int, List<object>> typeToAll;

        public delegate void SetFieldValue(FieldInfo fieldInfo, DataObject ob, string fieldValue);
        /// <summary>
        /// Maps a field's declared type to the routine that parses a cell string into it; fields
        /// whose type has no entry are skipped and a log line is written.
        /// </summary>
        private Dictionary<Type, SetFieldValue> setValueMethod;

        /// <summary>
        /// Path of the index table; if it is still null at post-init, nothing is loaded.
        /// </summary>
        private string dataObjectCSV = null;

        public LoadObjectMgr()
        {}

        /// <summary>
        /// 指定一个路径。LoadObjectMgr会读取这个路径下的一个类型对象列表。
        /// 对象列表csv中规定了每个类型对象的数据文件地址，列结构。
        /// </summary>
        /// <param name="path"></param>
        public void SetDataObjectCSV(string path)
        {
            dataObjectCSV = path;
        }

        public override void Init()
        {
            objects = new Dictionary<int, DataObject>();
            typeToAll = new Dictionary<int, List<object>>();
            setValueMethod = new Dictionary<Type, SetFieldValue>();
            constructorInfoMap = new Dictionary<Type, ConstructorInfo>();

            // Must follow the dictionary creation above, since it adds entries to setValueMethod.
            InitSetValueMethod();
            // Loading is deferred to the post-init event; LoadAllBasicObject unsubscribes itself,
            // so it runs once.
            MgrSchedule.mgrPostInit += LoadAllBasicObject;
        }

        public override void Dispose()
        {
            objects.Clear();
            objects = null;
            typeToAll.Clear();
            typeToAll = null;
            setValueMethod.Clear();
            setValueMethod = null;
            constructorInfoMap.Clear();
            dataObjectCSV = null;
            base.Dispose();
        }

        private void InitSetValueMethod()
        {
            setValueMethod.Add(typeof(float), SetFloat);
            setValueMethod.Add(typeof(int), SetInt);
            setValueMethod.Add(typeof(Rect), SetRect);
            setValueMethod.Add(typeof(string), SetString);
            setValueMethod.Add(typeof(Vector2), SetVector2);
            setValueMethod.Add(typeof(double), SetDouble);
        }

        /// <summary>
        /// 必须在allLoadEnd之前执行。
        /// Clone机制，会从ClassID,地址跳转到表格设置
        /// </summary>
        /// <param name="method"></param>
        public void RegisterSetValueMethod(Type type, SetFieldValue method)
        {
            // Dictionary.Add throws if the type already has a setter, including the six built-in
            // ones registered by InitSetValueMethod.
            setValueMethod.Add(type, method);
        }

        private bool IsFatherType(System.Type cur, System.Type father)
        {
            // Walks the base-type chain from cur upward; for example, a type derived from Basic
            // reaches Basic, then object, then ends at null.
            while (cur != null)
            {
                if (cur == father)
                    return true;
                cur = cur.BaseType;
            }
            return false;
        }

        /// <summary>
        /// Caches the constructor found for each type; types without a matching constructor are not
        /// cached and are searched again on each call.
        /// </summary>
        private Dictionary<Type, ConstructorInfo> constructorInfoMap;

        /// <summary>
        /// 获取该类型的带构造函数
        /// 1. 必须 类型名:传入参数
        /// 2. 参数必须为int
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private ConstructorInfo GetConstructor(Type type){
			ConstructorInfo tmp;
			if(constructorInfoMap.TryGetValue(type, out tmp)){
				return tmp;
			}
            ConstructorInfo[] constructors = type.GetConstructors();
            if (constructors == null)
            {
                return null;
            }
            for (int i = 0; i < constructors.Length; ++i)
            {
                ConstructorInfo constructor = constructors[i];
                ParameterInfo[] paramInfos = constructor.GetParameters();
                // Picks the first public constructor taking exactly one parameter; since no type
                // can derive from int, the check below accepts only an int parameter.
                if (paramInfos.Length != 1)
                {
                    continue;
                }
                ParameterInfo paramInfo = paramInfos[0];
                if (!IsFatherType(paramInfo.ParameterType, typeof(int)))
                {
                    continue;
                }
                constructorInfoMap.Add(type, constructor);
                return constructor;
            }
            return null;
        }

        /// <summary>
        /// 从指定的类型ID，按照泛形的Type参数，生成一个Clone.Basic对象。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="classId"></param>
        /// <returns></returns>
        public T CloneObject<T>(int classId) where T : U2D.Model.Clone.Basic
        {
            // A constructed object that is not a T comes back as null.
            return CloneObject(typeof(T), classId) as T;
        }

        /// <summary>
        /// 从指定的类型名(包含使用点"."分离的命名空间)和ClassID生成一个Clone.Basic对象。
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="classId"></param>
        /// <returns></returns>
        public U2D.Model.Clone.Basic CloneObject(string typeName, int classId)
        {
            Type type = TypeUtil.GetType(typeName);
            return CloneObject(type, classId);
        }

        /// <summary>
        /// 从指定的类型和ClassID生成一个Clone.Basic对象。
        /// </summary>
        /// <param name="type"></param>
        /// <param name="classId"></param>
        /// <returns></returns>
        public U2D.Model.Clone.Basic CloneObject(Type type, int classId)
        {
            // The ClassId must belong to a loaded DataObject even though the constructor only
            // receives the number; for example, CloneObject(typeof(X), 5) throws unless a row with
            // ClassId 5 was loaded.
            if (!objects.ContainsKey(classId))
            {
                throw new Exception("ClassId Error " + classId);
            }
            ConstructorInfo method = GetConstructor(type);
            if (method == null)
            {
                throw new Exception(string.Format("No Constructor in {0}.", type.Name));
            }
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            // Calls the constructor found above with classId as its only argument; a result that
            // is not a Basic becomes null.
            return method.Invoke(flags, null, new object[1] { classId }, null) as U2D.Model.Clone.Basic;
        }

        public T GetObjectData<T>(int classId) where T : DataObject
        {
            if (!objects.ContainsKey(classId))
            {
                throw new Exception("ClassId Error " + classId);
            }
            // Unknown ClassIds throw above; a known one stored as a DataObject subclass other than
            // T yields null.
            return objects[classId] as T;
        }

        /// <summary>
        /// 根据类型ID列举所有元素
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<object> GetObjectDataByType(int type)
        {
            // The indexer throws KeyNotFoundException for a type value that no loaded object has.
            return typeToAll[type] as List<object>;
        }

        /// <summary>
        /// 读取所有的DataObjectCSV。
        /// </summary>
        private void LoadAllBasicObject()
        {
            // Unsubscribed first so that later post-init events do not load the tables again.
            MgrSchedule.mgrPostInit -= LoadAllBasicObject;
            if (dataObjectCSV == null)
                return;
            // Each index entry's key is the DataObject type name, and its value holds that row's
            // columns, of which only TableName is used.
            Hashtable json = ReadFileMgr.ReadCsvConfig(dataObjectCSV, ".txt");
            if (json == null)
                return;
            foreach (DictionaryEntry entry in json)
            {
                LoadSubTable((string)entry.Key, (Hashtable)entry.Value);
            }
        }
		
        /// <summary>
        /// 加载子DataObject表。
        /// </summary>
		/// <param name="dataObjectName"></param>
        /// <param name="objectAttrib"></param>
        private void LoadSubTable(string dataObjectName, Hashtable objectAttrib)
        {
            // cls must have a constructor accepting a single int, since Activator.CreateInstance
            // below passes only classId.
            Type cls = TypeUtil.GetType(dataObjectName);
            var tableName = (string)objectAttrib["TableName"];

            var csv = ReadFileMgr.ReadCsvConfig(tableName, ".txt");
            if (csv == null)
            {
                return;
            }
            foreach (DictionaryEntry entry in csv)
            {
                // The row key is parsed as the ClassId; ClassIds are global across all tables, so
                // the same number in two tables also throws.
                int classId = ConvertString.ToInt((string)entry.Key);
                if (objects.ContainsKey(classId))
                {
                    throw new Exception("Duplicate Entry for ClassId");
                }
                DataObject dataObject =  System.Activator.CreateInstance(cls, classId) as DataObject;
				
                Hashtable ht = entry.Value as Hashtable;
                foreach (DictionaryEntry colEntry in ht)
                {
                    string attributeName = (string)colEntry.Key;
                    // 强制指定的ClassId会覆盖从文件中读取的。
                    if (attributeName == "ClassId") continue;
					
                    // Type.GetField with only a name finds public fields, so columns naming
                    // private fields or properties are ignored silently.
                    FieldInfo fieldInfo = cls.GetField(attributeName);
                    if (fieldInfo == null){
						continue;
					}
                    Type ft = fieldInfo.FieldType;
                    if (setValueMethod.ContainsKey(ft))
                    {
                        // 处理正常数据类型
                        setValueMethod[ft](fieldInfo, dataObject, (string)colEntry.Value);
                    }
                    else
                    {
                        LogManager.Instance.Log("There is not specify method to set value " + ft);
                    }
                }
				
                // Init runs after every column has been applied and before the object becomes
                // reachable through objects or typeToAll.
                dataObject.Init();
                objects.Add(classId, dataObject);
                var type = dataObject.Type;
                List<object> dList;
                if (!typeToAll.TryGetValue(type, out dList))
                {
                    dList = new List<object>();
                    typeToAll.Add(type, dList);
                }
                dList.Add(dataObject);
            }
        }
		
        private void SetFloat(FieldInfo fieldInfo, DataObject ob, string fieldValue)
        {
            // FieldInfo.SetValue needs a boxed value matching the field's declared type, hence the
            // cast to float.
            fieldInfo.SetValue(ob, (float)ConvertString.ToFloat(fieldValue));
        }
        private void SetDouble(FieldInfo fieldInfo, DataObject ob, string fieldValue)
        {
            // Invariant culture makes "1.5" parse the same under any system locale; malformed text
            // throws FormatException out of the load.
            fieldInfo.SetValue(ob, (double)double.Parse(fieldValue, System.Globalization.CultureInfo.InvariantCulture));
        }
        private void SetInt(FieldInfo fieldInfo, DataObject ob, string fieldValue)
        {
            fieldInfo.SetValue(ob, ConvertString.ToInt(fieldValue));
        }
        private void SetRect(FieldInfo fieldInfo, DataObject ob, string fieldValue)
        {
            fieldInfo.SetValue(ob, ConvertString.ToRect(fieldValue));
        }
        private void SetString(FieldInfo fieldInfo, DataObject ob, string fieldValue)
        {
            fieldInfo.SetValue(ob, fieldValue);
        }
        private void SetVector2(FieldInfo fieldInfo, DataObject ob, string fieldValue)
        {
            fieldInfo.SetValue(ob, ConvertString.ToVector2(fieldValue));
        }
    }

}
