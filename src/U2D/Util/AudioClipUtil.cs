/*
 * Attaches a named sound to UI controls and loads sound clips through the resource manager.
 * Loading by name asks the queryAudioClipPath hook for a map of clip names to URLs and downloads
 * the entries one after another as AudioClipLoadContext objects. GetAuidoLoadContext builds the
 * same contexts without starting any download. PlaySound plays a clip SoundMgr already holds, or
 * starts loading it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using U2D.Mgrs;
using U2D.ViewModel.ViewMgrs;
using U2D.LoadRes.Context;
using U2D.LoadRes;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;

namespace U2D.Util
{
	class AudioClipUtil
	{
        /// <summary>
        /// Maps one requested sound name to one or more clip names with their URLs.
        /// </summary>
        public delegate Dictionary<string, string> QueryAudioClipPathFunc(string audioName);

        /// <summary>
        /// While this is null, loading by name stops at once and GetAuidoLoadContext returns null.
        /// </summary>
        public static QueryAudioClipPathFunc queryAudioClipPath = null;

        /// <summary>
        /// 为UI控件添加一个原生的音效 该接口可能在以后的版本中废除
        /// </summary>
        /// <param name="dlgName">dlg名称</param>
        /// <param name="ctlName">控件名称</param>
        /// <param name="audioClipName">音效名称</param>
        public static void AddUISound(string dlgName, string ctlName, string audioClipName)
        {
            CmdTarget cmdTarget = DlgMgr.GetCmdTarget(dlgName, ctlName);
            AddUISound(cmdTarget, audioClipName);
        }

        /// <summary>
        /// 为UI控件添加一个原生的音效
        /// </summary>
        /// <param name="cmdTarget">UI控件</param>
        /// <param name="audioClipName">音效名称</param>
        public static void AddUISound(CmdTarget cmdTarget, string audioClipName)
        {
            if (null == cmdTarget)
            {
                return;
            }

            // Reuses an existing UIButtonSoundEx, so a second call replaces the sound name instead
            // of stacking components.
            UIButtonSoundEx uis = cmdTarget.GetComponent<UIButtonSoundEx>();
            if (null == uis)
            {
                uis = cmdTarget.AddComponent<UIButtonSoundEx>();
            }

            uis.audioClipName = audioClipName;
        }

		public static IEnumerator CoroutineLoadAudioClip(string name, string url, AudioType audioType)
        {
            AudioClipLoadContext ctx = new AudioClipLoadContext(name, url, audioType);
			// Yielding the started coroutine makes the caller wait until the download coroutine
			// finishes.
			yield return U2DHelper.Instance.StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(ctx));
        }

        public static void LoadAuidoClip(string name, string url, AudioType audioType)
        {
			U2DHelper.Instance.StartCoroutine(CoroutineLoadAudioClip(name, url, audioType));
        }

		public static IEnumerator CoroutineLoadAudioClip(string name, AudioType audioType)
        {
			// Only the requested name is checked; clip names returned by the hook are downloaded
			// even if they are already registered.
			if (null != Singleton<SoundMgr>.Instance.FindAudioClip(name))
            {
                yield break;
            }

            if (queryAudioClipPath == null)
            {
                yield break;
            }

            Dictionary<string, string> urls = queryAudioClipPath(name);
            if (null == urls || urls.Count <= 0)
            {
                yield break;
            }

            foreach (var kv in urls)
			{
				// Downloads run one at a time in the dictionary's enumeration order.
				yield return U2DHelper.Instance.StartCoroutine(CoroutineLoadAudioClip(kv.Key, kv.Value, audioType));
			}
        }

        public static void LoadAudioClip(string name, AudioType audioType = AudioType.WAV)
        {
            U2DHelper.Instance.StartCoroutine(AudioClipUtil.CoroutineLoadAudioClip(name, audioType));
        }

        public static ILoadContext[] GetAuidoLoadContext(string name, AudioType audioType)
        {
            if (queryAudioClipPath == null)
            {
                return null;
            }

            Dictionary<string, string> urls = queryAudioClipPath(name);
            if (null == urls || urls.Count <= 0)
            {
                return null;
            }

            // Builds one context per map entry, in enumeration order.
            ILoadContext[] result = new ILoadContext[urls.Count];
            int index = 0;
			foreach(var kv in urls)
			{
				result[index++] = new AudioClipLoadContext(kv.Key, kv.Value, audioType);
			}

            return result;
        }

        /// 播放声音
        public static void PlaySound(string soundName)
        {
            if (null == Singleton<SoundMgr>.Instance.FindAudioClip(soundName))
            {
                // When the clip is not registered, this call only starts loading it as WAV and
                // plays nothing.
                LoadAudioClip(soundName, AudioType.WAV);
                return;
            }

            Singleton<SoundMgr>.Instance.PlaySound(soundName);
        }
	}
}
