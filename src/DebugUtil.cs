/*
 * Static debugging helpers that list the engine's loaded objects, either to the log or to ASCII
 * text files, and save part of the screen covering a UI widget as a PNG. Log output groups scene
 * objects by name, while file output uses Resources.FindObjectsOfTypeAll and, in most dumps, adds
 * each object's profiler memory size and a final count line. Each file-writing method appends a
 * static counter to the caller's name and increments it, so repeated calls write separate files.
 * The screen capture runs as a coroutine on U2DHelper.Instance and waits for end of frame before
 * reading pixels.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.InteropServices;
using U2D.DesignPattern;
using U2D.Util;
using U2D.Mgrs.Log;
using U2D.Communication;

using U2D;
using U2D.LoadRes;

public class DebugUtil : MonoBehaviour 
{
	#region 变量
	/// <summary>
	/// Seeded from the current tick count, so object-dump file names differ between runs; the
	/// texture, material and mesh counters start at zero.
	/// </summary>
	static private long objectFileCount = System.DateTime.Now.Ticks; 
	static private int textureFileCount = 0;
	static private int materialFileCount = 0;
	static private int meshFileCount = 0;
	#endregion

	#region 工具函数
	/// <summary>
	/// Builds one tab-separated line: the name, how many objects share it, then each object's
	/// ToString, e.g. "Cube\t2\t&lt;a&gt;\t&lt;b&gt;"; the key must already be in dict or the
	/// indexer throws.
	/// </summary>
	static string ToDesc(string key, Dictionary<string, LinkedList<UnityEngine.Object>> dict)
	{
		string ret = key;
		LinkedList<UnityEngine.Object> list = dict[key];
		ret += "\t" + list.Count;
		foreach (var it in list)
		{
			ret += "\t";
			ret += it.ToString();
		}
		return ret;
	}
	#endregion

	#region 对象的名称信息输出
	/// <summary>
	/// Groups the loaded objects of the given type by name, orders the names with ObjectCountComparer over
	/// dict, and logs at most max groups.
	/// </summary>
	static public void OutputObjectInfo(int max, Type type)
	{
		// FindObjectsOfType returns only loaded, active objects of the type.
		UnityEngine.Object[] objs = UnityEngine.Object.FindObjectsOfType(type);
		Dictionary<string, LinkedList<UnityEngine.Object>> dict = new Dictionary<string,LinkedList<UnityEngine.Object>>();
		for (int i = 0; i < objs.Length; ++i)
		{
			var item = objs[i];
			LinkedList<UnityEngine.Object> value = null;
			// Objects sharing a name are collected into one list, so each name is logged once with
			// its count.
			if (dict.TryGetValue(item.name, out value))
			{
				value.AddLast(item);
			}
			else
			{
				value = new LinkedList<UnityEngine.Object>();
				dict.Add(item.name, value);
				value.AddLast(item);
			}
		}
		string[] skeys = new string[dict.Count];
		int j = 0;
		foreach (var it in dict)
		{
			skeys[j++] = it.Key;
		}

		Array.Sort(skeys, new ObjectCountComparer(dict));
		// Clamps max to the number of distinct names; with 3 names and max 10, three lines are
		// logged, and a max of zero or less logs nothing.
		if (max > skeys.Length)
			max = skeys.Length;

		for (int i = 0; i < max; ++i)
		{
			Singleton<LogManager>.Instance.Log(ToDesc(skeys[i], dict));
		}
	}

	static public void OutputAllObjectName()
	{
		UnityEngine.Object[] objs = UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.Object));
		for (int i = 0; i < objs.Length; ++i)
		{
			Singleton<LogManager>.Instance.Log(objs[i].ToString());
		}
	}

	static public void OutputAllObjectInfoToLocal()
	{
		string writeName = "hello";

		OutputAllObjectInfoToLocal(writeName);
	}

	static public void OutputAllObjectInfoToLocal(string fileName)
	{
		// With name "dump" and counter 100 this gives "dump_100_Object.txt" and leaves the counter
		// at 101; Append mode adds to any existing file.
		fileName = fileName + "_" + objectFileCount + "_Object.txt";
		++ objectFileCount;
		FileStream fsAll = new FileStream(fileName, System.IO.FileMode.Append);
		// FindObjectsOfTypeAll also returns assets and inactive or hidden objects.
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));
		BinaryWriter bwAll = new BinaryWriter(fsAll);
		List<string> ls = new List<string>();
		for (int i = 0; i < objs.Length; ++i)
		{
			ls.Add(objs[i].name + "    " + objs[i].ToString());
		}
		// Lines are "name    ToString" sorted with the default string comparer; ASCII encoding
		// turns non-ASCII characters into '?'.
		ls.Sort();
		foreach (var it in ls)
		{
			bwAll.Write(System.Text.Encoding.ASCII.GetBytes(it));
			bwAll.Write(System.Text.Encoding.ASCII.GetBytes("\n"));
		}
		bwAll.Close();
		fsAll.Close();
	}

	static public void OutputAllTextureInfoToLocal(string fileName)
	{
		// Unloads unused assets before listing; this step is shared with the material and mesh
		// dumps.
		Singleton<LoadResMgr>.Instance.UnloadUnusedAssets();
		// No separator is added, so "tex" with counter 0 gives "tex0_Texture.txt".
		fileName = fileName + textureFileCount + "_Texture.txt";
		++ textureFileCount;
		FileStream fsTexture = new FileStream(fileName, System.IO.FileMode.Append);
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(typeof(Texture));
		BinaryWriter bwTexture = new BinaryWriter(fsTexture);
		for (int i = 0; i < objs.Length; ++i)
		{
			bwTexture.Write(System.Text.Encoding.ASCII.GetBytes(objs[i].ToString()));
			bwTexture.Write(System.Text.Encoding.ASCII.GetBytes("\n"));
			// Each object gets two lines: its ToString, then its name and
			// Profiler.GetRuntimeMemorySize in bytes.
			string temp = string.Format("Texture object " + objs[i].name + " using: " + Profiler.GetRuntimeMemorySize(objs[i]) + "Bytes");
			bwTexture.Write(System.Text.Encoding.ASCII.GetBytes(temp));
			bwTexture.Write(System.Text.Encoding.ASCII.GetBytes("\n"));
		}
		// The file ends with the number of objects found.
		bwTexture.Write(System.Text.Encoding.ASCII.GetBytes(string.Format("Count : {0}", objs.Length)));
		bwTexture.Write(System.Text.Encoding.ASCII.GetBytes("\n"));

		bwTexture.Close();
		fsTexture.Close();
	}

	static public void OutputAllMaterialInfoToLocal(string fileName)
	{
		Singleton<LoadResMgr>.Instance.UnloadUnusedAssets();
		fileName = fileName + materialFileCount + "_Material.txt";
		++ materialFileCount;
		FileStream fsTexture = new FileStream(fileName, System.IO.FileMode.Append);
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(typeof(Material));
		BinaryWriter bwTexture = new BinaryWriter(fsTexture);
		for (int i = 0; i < objs.Length; ++i)
		{
			bwTexture.Write(System.Text.Encoding.ASCII.GetBytes(objs[i].ToString()));
			bwTexture.Write(System.Text.Encoding.ASCII.GetBytes("\n"));
			string temp = string.Format("Material object " + objs[i].name + " using: " + Profiler.GetRuntimeMemorySize(objs[i]) + "Bytes");
			bwTexture.Write(System.Text.Encoding.ASCII.GetBytes(temp));
			bwTexture.Write(System.Text.Encoding.ASCII.GetBytes("\n"));
		}
		bwTexture.Write(System.Text.Encoding.ASCII.GetBytes(string.Format("Count : {0}", objs.Length)));
		bwTexture.Write(System.Text.Encoding.ASCII.GetBytes("\n"));
		
		bwTexture.Close();
		fsTexture.Close();
	}

	static public void OutputAllMeshInfotoLocal(string fileName)
	{
		Singleton<LoadResMgr>.Instance.UnloadUnusedAssets();
		fileName = fileName + meshFileCount + "_Mesh.txt";
		++meshFileCount;
		FileStream fsTexture = new FileStream(fileName, System.IO.FileMode.Append);
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(typeof(Mesh));
		BinaryWriter bwTexture = new BinaryWriter(fsTexture);
		for (int i = 0; i < objs.Length; ++i)
		{
			bwTexture.Write(System.Text.Encoding.ASCII.GetBytes(objs[i].ToString()));
			bwTexture.Write(System.Text.Encoding.ASCII.GetBytes("\n"));
			string temp = string.Format("Mesh object " + objs[i].name + " using: " + Profiler.GetRuntimeMemorySize(objs[i]) + "Bytes");
			bwTexture.Write(System.Text.Encoding.ASCII.GetBytes(temp));
			bwTexture.Write(System.Text.Encoding.ASCII.GetBytes("\n"));
		}
		bwTexture.Write(System.Text.Encoding.ASCII.GetBytes(string.Format("Count : {0}", objs.Length)));
		bwTexture.Write(System.Text.Encoding.ASCII.GetBytes("\n"));
		
		bwTexture.Close();
		fsTexture.Close();
	}

	/// <summary>
	/// Starts at 1 and is read only by OutputRecordInfotoLocalTxt, so its first file is
	/// "&lt;name&gt;1_Object.txt".
	/// </summary>
	static private int count = 1;

	/// <summary>
	/// Same two-lines-per-object layout as the texture dump, but over every object type and without
	/// unloading unused assets first.
	/// </summary>
	static public void OutputRecordInfotoLocalTxt(string name)
	{
		string fname = name + count + "_Object.txt";
		++ count;
		FileStream fsAll = new FileStream(fname, System.IO.FileMode.Append);
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));
		BinaryWriter bwAll = new BinaryWriter(fsAll);
		for (int i = 0; i < objs.Length; ++i)
		{
			bwAll.Write(System.Text.Encoding.ASCII.GetBytes(objs[i].ToString()));
			bwAll.Write(System.Text.Encoding.ASCII.GetBytes("\n"));
			string temp = string.Format("object " + objs[i].name + " using: " + Profiler.GetRuntimeMemorySize(objs[i]) + "Bytes");
			bwAll.Write(System.Text.Encoding.ASCII.GetBytes(temp));
			bwAll.Write(System.Text.Encoding.ASCII.GetBytes("\n"));
		}
		bwAll.Write(System.Text.Encoding.ASCII.GetBytes(string.Format("Count : {0}", objs.Length)));
		bwAll.Write(System.Text.Encoding.ASCII.GetBytes("\n"));

		bwAll.Close();
		fsAll.Close();
	}
	static public void CaptureScreen(Transform t)
	{
		// The method is static, so the coroutine is hosted on the U2DHelper instance.
		U2DHelper.Instance.StartCoroutine(CoroutineCaptureScreen(t));
	}

	//在普通UI下抓图
	static IEnumerator CoroutineCaptureScreen( Transform t)
	{
		// A null transform ends the coroutine without capturing.
		if(null == t)
			yield break;
		// ReadPixels must run after the frame is rendered, otherwise it reads an incomplete back
		// buffer.
		yield return new WaitForEndOfFrame();
		Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(t);
		// Widget bounds are in world space and are mapped to screen pixels through the camera
		// found under this UI root path.
		Camera uicam = Singleton<ProjectObjectMgr>.Instance.Take("Normal UI Root (2D)/Camera").camera;
		Vector3 from = uicam.WorldToScreenPoint(bounds.min);
		Vector3 to = uicam.WorldToScreenPoint(bounds.max);
		float width = to.x - from.x;
		float height = to.y - from.y;
		// Size is rounded up, so a 100.4-pixel width becomes a 101-pixel texture.
		Texture2D texture = new Texture2D(Mathf.CeilToInt(width), Mathf.CeilToInt(height), TextureFormat.ARGB32, true );
		texture.ReadPixels( new Rect(from.x,from.y,width,height), 0, 0, false);
		byte[] bs = texture.EncodeToPNG();
		// Time.time is appended directly to dataPath, so at 12.5 seconds the file is dataPath
		// followed by "12.5.png".
		File.WriteAllBytes(Application.dataPath + Time.time + ".png", bs);
	}

	#endregion

}
