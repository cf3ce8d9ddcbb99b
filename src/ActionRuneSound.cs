/*
 * Plays one clip for a group of destroyed runes, chosen on the first Running call. The clip is
 * "bomb" if any rune in the map has polar "attack", otherwise "rune-bomb". Both clips are
 * requested for loading in the constructor. Playback waits until the SeqMgr frame value differs
 * from the one recorded when the clip was chosen.
 */
using U2D.DesignPattern;
using U2D.Mgrs;
using System.Collections;
using UnityEngine;
using U2D.Util;

public class ActionRuneSound : ExecuteWithAuodioClipNode<ActionRuneSound>
{
    const string RUNE_BOMB_SOUND = "rune-bomb";
    const string BOMB_RUNE_SOUND = "bomb";

	System.Collections.Hashtable runeMap;
	long curFrame;
	public ActionRuneSound(Hashtable runeMap)
	{
		this.runeMap = runeMap;

        // 预加载爆炸音效和符石爆炸音效
        AudioClipUtil.LoadAudioClip(RUNE_BOMB_SOUND, AudioType.WAV);
        AudioClipUtil.LoadAudioClip(BOMB_RUNE_SOUND, AudioType.WAV);
	}
	
	public override void Running()
	{
		// curFrame starts at 0, which marks that no clip has been chosen yet.
		if(curFrame == 0)
		{
			SetClip();
			curFrame = SeqMgr.Instance.getCurFrame();
		}
		if(curFrame == SeqMgr.Instance.getCurFrame())
		{
			return;
		}
		PlayAudioClip();

		_start = true;
		_isEnd = true;
	}
	
	protected void SetClip()
	{
        string clipName = RUNE_BOMB_SOUND;
		foreach(System.Collections.DictionaryEntry de in runeMap)
		{
			int runeId = (int)de.Value;
			ShowRune rune = CustomRune.GetCustomRune(runeId) as ShowRune;
			if("attack" == rune.polar)
			{
                clipName = BOMB_RUNE_SOUND;
				break;
			}
		}
		SetInstanceAudioClipName(clipName);
	}
}
