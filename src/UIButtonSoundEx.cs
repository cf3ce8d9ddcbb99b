/*
 * Extends UIButtonSound so its clip can be named: at Start, with no clip set, the name is looked
 * up in SoundMgr, and if that finds nothing, a WAV load coroutine runs before a second lookup.
 */
using System.Collections;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Util;

/// <summary>
/// uibuttonsound 的扩展类
/// </summary>
public class UIButtonSoundEx : UIButtonSound
{
    public string audioClipName;

    new IEnumerator Start()
    {
        //查找播放声音是否存在
        if (null == audioClip && !string.IsNullOrEmpty(audioClipName))
        {
            audioClip = Singleton<SoundMgr>.Instance.FindAudioClip(audioClipName);
            if (null == audioClip)
            {
                yield return StartCoroutine(AudioClipUtil.CoroutineLoadAudioClip(audioClipName, UnityEngine.AudioType.WAV));
            }
            audioClip = Singleton<SoundMgr>.Instance.FindAudioClip(audioClipName);

        }
    }
}
