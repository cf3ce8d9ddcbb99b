/*
 * Base for steps that play sounds. Subclasses set a per-instance clip name, or a static name
 * shared by every node of the same T. PlayAudioClip plays whichever names are set and clears them.
 * Setting either name also requests that the clip be loaded as WAV.
 */
using U2D.DesignPattern;
using U2D.Mgrs;
using UnityEngine;
using U2D.Util;

/// <summary>
/// 包含音效的执行节点
/// </summary>
public class ExecuteWithAuodioClipNode<T> : ExecuteNode
{
    /// <summary>
    /// 实例的音效名称
    /// </summary>
    protected string instanceAudioClipName = string.Empty;

    public ExecuteWithAuodioClipNode()
    {
    }

    public ExecuteWithAuodioClipNode(string audioClipName)
    {
        SetAudioClipName(audioClipName);
    }

    /// <summary>
    /// Because this static field sits in a generic type, each T has its own shared name;
    /// ActionSound and ActionRuneSound do not share one.
    /// </summary>
    protected static string audioClipName = string.Empty;
    /// <summary>
    /// 设置实例的音效名称
    /// </summary>
    /// <param name="name">音效的名称</param>
    protected virtual void SetInstanceAudioClipName(string name)
    {
        instanceAudioClipName = name;
        AudioClipUtil.LoadAudioClip(instanceAudioClipName, AudioType.WAV);
    }

    /// <summary>
    /// 设置类的音效的名字，不支持传入Null或空字串
    /// </summary>
    /// <param name="name">音效的名字</param>
    protected virtual void SetAudioClipName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        
        audioClipName = name;
        AudioClipUtil.LoadAudioClip(audioClipName, AudioType.WAV);
    }

    /// <summary>
    /// 执行音效
    /// </summary>
    protected virtual void PlayAudioClip()
    {
        // Clearing a name after playing it makes each name sound once. A later call plays nothing
        // until a name is set again.
        if (!string.IsNullOrEmpty(audioClipName))
        {
            SoundMgr.Instance.PlaySound(audioClipName);
            // 清空静态的指定音效
            audioClipName = string.Empty;
        }

        if (!string.IsNullOrEmpty(instanceAudioClipName))
        {
            SoundMgr.Instance.PlaySound(instanceAudioClipName);
            // 清空实例指定音效
            instanceAudioClipName = string.Empty;
        }
    }
}
