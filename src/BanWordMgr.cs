/*
 * Reads a banned-word resource in which words are grouped under "[name]" header lines, then
 * rejects any string that contains any listed word as a substring. The check ignores which section
 * a word belongs to.
 */
using System;
using System.IO;
using U2D.Mgrs;
using System.Collections.Generic;
using UnityEngine;

public  class BanWordMgr : BaseMgrSingleton<BanWordMgr>
{
	private const string BAN_WORD_FILE = "ban_word";
	
	private Dictionary<string,List<string>> banwordDict;
	
	public BanWordMgr()
	{
	}
	
	public override void Init()
	{
		base.Init();
		LoadBanWord();
	}
	
	private void LoadBanWord()
	{
		banwordDict = new Dictionary<string, List<string>>();
		
		TextAsset asset = Resources.Load(BAN_WORD_FILE) as TextAsset;
		using (StreamReader reader = new StreamReader(new MemoryStream(asset.bytes), System.Text.Encoding.UTF8))
		{
			string line;
			// tmp is the list for the current section. Lines before the first header are dropped
			// because tmp is still null.
			List<string> tmp = null;
			while((line = reader.ReadLine()) != null)
			{
				if(string.IsNullOrEmpty(line))
					continue;
				// "[]" fails the length test, so once a section is open it is stored as a word.
				if(line.StartsWith("[") && line.EndsWith("]") && line.Length > 2)
				{
					string key = line.Substring(1, line.Length - 2);
					// If a header appears again, new words are appended to the existing list for
					// that header.
					if(!banwordDict.TryGetValue(key, out tmp))
					{
						tmp = new List<string>();
						banwordDict.Add(key, tmp);
					}
				}
				else if(tmp != null)
				{
					tmp.Add(line);
				}
			}
		}
	}
	
	public bool IsValid(string checkStr)
	{
		// Null and empty strings always pass.
		if(string.IsNullOrEmpty(checkStr))
			return true;
			
		foreach(List<string> list in banwordDict.Values)
		{
			foreach(string word in list)
			{
				if(checkStr.IndexOf(word) != -1)
					return false;
			}
		}
		return  true;
	}
}	
