/*
 * Loads a CSV config at Init that maps clip names to file names, keeps only the column for the
 * running platform, and turns names into resource paths on request. Names with a "/" after their
 * first character go into multiAudioMap and all others into audioMap. GetAudioClip first looks for
 * an exact match in audioMap. If there is none, it collects every multiAudioMap entry whose key
 * starts with the name. It then prefixes each file with a stream or sample folder and resolves it
 * through LoadUtil.GetResourcePath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using UnityEngine;

public sealed class AudioClipMgr : BaseMgrSingleton<AudioClipMgr>	
{
    private const string AUDIO_CLIP = "AudioClip_csv";
    private Dictionary<string, string> audioMap;
    private Dictionary<string, string> multiAudioMap;
    public AudioClipMgr()
    {
    }	
	public override void Init()
	{
		base.Init();
		ParseConfig();
	}
    
    /// <summary>
    /// 解析音乐配置数据
    /// </summary>
    private void ParseConfig()
    {
        // Both maps are created before the read, so a failed read leaves them empty rather than
        // null, and GetAudioClip then returns an empty result.
        audioMap = new Dictionary<string, string>();
        multiAudioMap = new Dictionary<string, string>();
        Hashtable hashtable = ReadFileMgr.ReadCsvConfig(AudioClipMgr.AUDIO_CLIP, ".txt");
        if (null == hashtable)
        {
            Singleton<LogManager>.Instance.LogWarning(string.Format("读取配置{0}失败。", AudioClipMgr.AUDIO_CLIP));
            return;
        }

        String platformKey;
        // Platforms not listed here, such as the editor or desktop players, read the "common"
        // column.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                platformKey = "android";
                break;
            case RuntimePlatform.IPhonePlayer:
                platformKey = "iphone";
                break;

            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                platformKey = "web";
                break;

            default:
                platformKey = "common";
                break;
        }

        // Each row is a clip name mapped to a column table. If a row has no column for the current
        // platform, that clip is left out of both maps.
        foreach (DictionaryEntry de in hashtable)
        {
            String k = de.Key as String;
            Hashtable t = de.Value as Hashtable;

            foreach (DictionaryEntry dt in t)
            {
                if ((dt.Key as String) == platformKey)
                {
                    // IndexOf > 0 means a leading "/" does not count: "ui/click" goes to
                    // multiAudioMap, while "/click" or "click" goes to audioMap.
                    if (k.IndexOf("/") > 0)  //带"/"表示是带目录的多个文件
                    {
                            multiAudioMap.Add(k, dt.Value as String);
                    }
                    else
                    {
                        audioMap.Add(k, dt.Value as String);
                    }

                    break;
                }
            }
        }
    }

    /// <summary>
    /// 通过key获取相对应音乐的真实路径
    /// </summary>
    public Dictionary<string, string> GetAudioClip(string name)
    {
        Dictionary<string, string> tempDict = new Dictionary<string, string>();
        string subValue;
        if (audioMap.TryGetValue(name, out subValue))
        {
            tempDict.Add(name, subValue);
        }
        else
        {
            foreach (KeyValuePair<string, string> kv in multiAudioMap)
            {
                // This is a plain prefix test, so the name "ui" matches "ui/click" and also
                // "uix/click".
                if (kv.Key.StartsWith(name))
                {
                    tempDict.Add(kv.Key, kv.Value);
                }
            }
        }

        //生成完整的音乐路径
        Dictionary<string, string> ret = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> kv in tempDict)
        {
            string path = "/Audio";
            string value = kv.Value;
            // For example, "bgm/main.ogg" becomes "/Audio/Stream/bgm/main.ogg", while "hit.wav"
            // becomes "/Audio/Sample/hit.wav".
            if (value.EndsWith(".mp3") || value.EndsWith(".ogg"))
            {
                path += "/Stream";
            }
            else
            {
                path += "/Sample";
            }

            // A value that already starts with "/" is joined without an extra separator, so no
            // "//" appears in the path.
            if (value.StartsWith("/"))
            {
                path = LoadUtil.GetResourcePath(path + value);
            }
            else
            {
                path = LoadUtil.GetResourcePath(path + "/" + value);
            }
            ret.Add(kv.Key, path);
        }
        return ret;
    }
}
