/*
 * If the rune with the given id is a ShowRune whose polar is "attack", this step plays the bomb
 * clip when SoundMgr already has it. When SoundMgr lacks the clip, the step starts loading it and
 * plays nothing. In every case the step ends in the same call.
 */
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Util;
using UnityEngine;

public class ActionRuneDestroySound : ExecuteNode
{
    // 符石爆炸音效名称
    const string RUNE_SOUND = "rune";

    const string BOMB_RUNE_SOUND = "bomb";

    int runeId;
    public ActionRuneDestroySound(int runeId)
    {
        this.runeId = runeId;
    }

    public override void Running()
    {
        ShowRune rune = CustomRune.GetCustomRune(runeId) as ShowRune;
        if (null != rune && "attack" == rune.polar)
        {
            string name = ActionRuneDestroySound.BOMB_RUNE_SOUND;
            if (SoundMgr.Instance.FindAudioClip(name))
            {
                SoundMgr.Instance.PlaySound(name);
            }
            else
            {
                AudioClipUtil.LoadAudioClip(name, AudioType.WAV);
            }
        }

        _start = true;
        _isEnd = true;
    }
}
