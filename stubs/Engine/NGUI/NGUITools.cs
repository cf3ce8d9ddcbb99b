// Stand-in for NGUI's helpers (NGUITools, BetterList), and the rule that lets a placeholder
// object answer GetComponent for an NGUI type with a new blank component, and the art's tab radios.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	private static AudioSource audioSource;

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike NGUI, which detaches a GameObject from its parent before destroying it and destroys
	/// at once outside play mode, this stub only calls Object.Destroy, so the child stays under its
	/// parent until the frame ends.
	/// </summary>
	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj != null)
		{
			UnityEngine.Object.Destroy(obj);
		}
	}

	/// <summary>
	/// NGUI plays the sound on an AudioSource on the scene's AudioListener object; this stub plays
	/// it on its own "NGUI Sound" object instead.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		if (clip == null || soundVolume * volume <= 0.01f)
		{
			return null;
		}
		if (audioSource == null)
		{
			GameObject go = new GameObject("NGUI Sound");
			UnityEngine.Object.DontDestroyOnLoad(go);
			audioSource = go.AddComponent<AudioSource>();
		}
		audioSource.PlayOneShot(clip, soundVolume * volume);
		return audioSource;
	}
}

/// <summary>A growable array whose buffer the caller may read directly.</summary>
public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			// NGUI grows the buffer to at least 32 slots, but this stub grows it to at least 8.
			Array.Resize(ref buffer, Math.Max(8, size * 2));
		}
		buffer[size++] = item;
	}

	public T[] ToArray()
	{
		T[] result = new T[size];
		if (size > 0)
		{
			Array.Copy(buffer, result, size);
		}
		return result;
	}
}

internal static class NguiPlaceholders
{
	private static readonly Type[] widgetTypes =
	{
		typeof(UIWidget), typeof(UIAtlas), typeof(UIPanel), typeof(UIRoot), typeof(IgnoreTimeScale),
		typeof(UISpriteAnimation), typeof(UIButton), typeof(UIImageButton), typeof(UIButtonSound),
		typeof(ButtonTweener), typeof(UICheckbox), typeof(UIInput), typeof(UIPopupList), typeof(UIListBox),
		typeof(UIRadioInternal), typeof(UISlider), typeof(UIScrollBar), typeof(UIGrid), typeof(UIDraggablePanel),
		typeof(UIDragPanelContents), typeof(TypewriterEffect)
	};

	/// <summary>The art's tab radios ("dialog/button" → group and place): the places are the tab values the dialogs read.</summary>
	private static readonly Dictionary<string, KeyValuePair<string, int>> radios = new Dictionary<string, KeyValuePair<string, int>>
	{
		{ "GeneralListDlg/GeneralBtn", new KeyValuePair<string, int>("groupBox", 1) },
		{ "GeneralListDlg/MaterialBtn", new KeyValuePair<string, int>("groupBox", 2) },
		{ "GeneralListDlg/ItemBtn", new KeyValuePair<string, int>("groupBox", 3) },
		{ "GeneralStrengthDlg/GeneralBtn", new KeyValuePair<string, int>("groupBox", 1) },
		{ "GeneralStrengthDlg/MaterialBtn", new KeyValuePair<string, int>("groupBox", 2) },
		{ "GeneralStrengthDlg/ItemBtn", new KeyValuePair<string, int>("groupBox", 3) },
		{ "DailyTaskDlg/TaskName0", new KeyValuePair<string, int>("groupBox", 0) },
		{ "DailyTaskDlg/TaskName1", new KeyValuePair<string, int>("groupBox", 1) },
		{ "DailyTaskDlg/TaskName2", new KeyValuePair<string, int>("groupBox", 2) },
	};

	/// <summary>A placeholder answers GetComponent for NGUI's types and the types built on them.</summary>
#pragma warning disable CA2255 // the engine registers its toolkits when it loads
	[ModuleInitializer]
#pragma warning restore CA2255
	internal static void Register()
	{
		Placeholder.AutoComponentTypes.Add(t => widgetTypes.Any(w => w.IsAssignableFrom(t)));
		Placeholder.Dressers.Add(go =>
		{
			if (go.transform.parent == null)
			{
				return;
			}
			string dialog = go.transform.parent.name.Replace("(Clone)", string.Empty) + "/";
			KeyValuePair<string, int> link;
			if (radios.TryGetValue(dialog + go.name, out link))
			{
				UIRadioInternal radio = go.AddComponent<UIRadioInternal>();
				radio.link_group_name = link.Key;
				radio.link_index = link.Value;
			}
			// The group's radios are in the art beside it.
			foreach (string tab in radios.Where(r => r.Value.Key == go.name && r.Key.StartsWith(dialog)).Select(r => r.Key.Substring(dialog.Length)))
			{
				go.transform.parent.Find(tab);
			}
		});
	}
}
