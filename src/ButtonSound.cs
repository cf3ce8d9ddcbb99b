/*
 * Button sound that, when no clip is assigned but a clip name is set, downloads the WAV from the
 * Audio/Sample resource path in Start and then takes the loaded clip from SoundMgr.
 */
using UnityEngine;
using System.Collections;
using U2D.Mgrs;
using U2D.LoadRes;
using U2D.Util;
using U2D.DesignPattern;

public class ButtonSound : UIButtonSound {

    public string audioClipName;

    private IEnumerator Start()
    {
        if (null != audioClip || string.IsNullOrEmpty(audioClipName))
            yield break;

        var ctx = new U2D.LoadRes.Context.AudioClipLoadContext(audioClipName, LoadUtil.GetResourcePath(string.Format("/Audio/Sample/{0}.wav", audioClipName)), AudioType.WAV);
        yield return StartCoroutine(LoadResMgr.Instance.CoroutineRequestDownload(ctx));
        audioClip = SoundMgr.Instance.FindAudioClip(audioClipName);
    }
}
