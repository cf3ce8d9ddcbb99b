/*
 * Loads an audio clip over WWW and registers it with SoundMgr under a given name. When the loader
 * sets Resource, the WWW is turned into an AudioClip only if no clip with that name is registered
 * yet. On completion the clip is registered if it exists and the name is still free. The
 * three-argument constructor defaults is3D to true.
 */
using UnityEngine;
using U2D.DesignPattern;
using U2D.LoadRes;
using U2D.Mgrs;
using U2D.Mgrs.Log;


namespace U2D.LoadRes.Context
{
    class AudioClipLoadContext : LoadContext
    {
        protected string name;
        protected bool is3D;
        protected AudioType audioType;

        public AudioClipLoadContext(string name, string url, AudioType audioType) : this(name, url, audioType, true)
        {
        }

        public AudioClipLoadContext(string name, string url, AudioType audioType, bool is3D) : base(url)
        {
            this.name = name;
            this.audioType = audioType;
            this.is3D = is3D;
        }

        public override bool IsAssetBundle
        {
            get
            {
                return false;
            }
        }

        public override object Resource
        {
            get
            {
                return base.Resource;
            }
            set
            {
               WWW www = value as WWW;
                // If the name is already registered, base.Resource is left as it was and the
                // downloaded data is not converted.
                if (null == Singleton<SoundMgr>.Instance.FindAudioClip(name))
                {
                    base.Resource = www.GetAudioClip(is3D, false, audioType);
                }
            }
        }

        public AudioClip audioClip
        {
            get
            {
                return (AudioClip)Resource;
            }
        }

        public override void DefaultOnLoadComplete()
        {
            Singleton<LogManager>.Instance.Log(string.Format("Downloadd audioClip:{0}({1})", name, Url));
            //如果下载到了文件而指定的名称又没有注册过,注册，注册永远只在这里进行
            if (null != this.audioClip
                && null == Singleton<SoundMgr>.Instance.FindAudioClip(name))
            {
                // The name is checked a second time so that an existing registration is never
                // replaced.
                Singleton<SoundMgr>.Instance.RegisterAudioClip(name, audioClip);
            }
        }

        public override void DefaultOnLoadFailed()
        {
            Singleton<LogManager>.Instance.LogWarning("Failed to Load AudioClip:" + this.ErrorCode);
        }

        public override void DefaultOnCommitProgress()
        {
        }
    }
}
