/*
 * Plays a named clip as a one-shot step. The constructor stores the clip name and requests its
 * load, and Running plays it and marks the node started and ended.
 */
using U2D.DesignPattern;
using U2D.Mgrs;
using UnityEngine;
using U2D.Util;

public class ActionSound : ExecuteWithAuodioClipNode<ActionSound>
{
    public ActionSound(string sampleName)
    {
        SetInstanceAudioClipName(sampleName);
    }

    protected override void PlayAudioClip()
    {
        base.PlayAudioClip();

        _start = true;
        _isEnd = true;
    }

    public override void Running()
    {
        PlayAudioClip();
    }
}
