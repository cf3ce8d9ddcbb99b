/*
 * Manages one looping background-music source and a pool of sound-effect sources, both playing
 * clips registered by name in a dictionary. Init finds or creates an AudioListener and puts the
 * music AudioSource on the listener's object. Effect volume goes through NGUITools.soundVolume,
 * which soundEnabled and soundVolume keep in step, while music volume is set on the music source.
 * PlaySound borrows a pooled source in a coroutine and returns it after the clip's length.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using U2D.Kernel;
using U2D.Mgrs.Log;
using U2D.LoadRes;
using U2D.DesignPattern;

namespace U2D.Mgrs
{
	public class SoundMgr : BaseMgrSingleton<SoundMgr>
	{
		#region 对外接口
		private bool _bgmEnabled;
		private bool _soundEnabled;

		private AudioListener mListener;
		private AudioSource _bgm;

		private float _soundVolume;
		private float _bgmVolume;

		private Transform rootTrans = null;
		private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
		private Queue<AudioSource> audioSourcePool = new Queue<AudioSource>();

		public bool bgmEnabled
		{
			get
			{
				return _bgmEnabled;
			}
			set
			{
				// No change check: every set calls PlayBgm or StopBgm when the music source
				// exists, and before InitBgm it only stores the flag.
				_bgmEnabled = value;

				if (_bgm != null)
				{
					if (value)
					{
						PlayBgm();
					}
					else
					{
						StopBgm();
					}
				}
			}
		}

		public bool soundEnabled
		{
			get
			{
				return _soundEnabled;
			}
			set
			{
				if (_soundEnabled != value)
				{
					_soundEnabled = value;
					if (!_soundEnabled)
					{
						// Disabling mutes effects globally by zeroing the NGUI volume, and
						// enabling restores the stored soundVolume.
						NGUITools.soundVolume = 0f;
					}
					else
					{
						if (NGUITools.soundVolume != this.soundVolume)
						{
							NGUITools.soundVolume = this.soundVolume;
						}
					}
				}
			}
		}

		/// <summary>
		/// 音效音量，取之范围[0;1.0],默认值为1.0
		/// </summary>
		public float soundVolume
		{
			get
			{
				return _soundVolume;
			}
			set
			{
				// Clamps to [0,1], so 1.5 is stored as 1 and -0.2 as 0.
				if (value < 0f)
				{
					value = 0f;
				}
				if (value > 1f)
				{
					value = 1f;
				}

				_soundVolume = value;
				// While effects are disabled the value is only stored, and it is applied when
				// soundEnabled turns true.
				if (soundEnabled)
				{
					NGUITools.soundVolume = _soundVolume;
				}
			}
		}

		/// <summary>
		/// 背景音乐音量,取值范围[0;1.0]
		/// </summary>
		public float bgmVolume
		{
			get
			{
				return _bgmVolume;
			}
			set
			{
				if (value < 0f)
				{
					value = 0f;
				}
				if (value > 1f)
				{
					value = 1f;
				}

				_bgmVolume = value;
				if (_bgm != null)
				{
					_bgm.volume = _bgmVolume;
				}
			}
		}

		/// <summary>
		/// 初始化
		/// </summary>
		public override void Init()
		{
			// Order matters: bgmEnabled is set while no music source exists, so nothing plays, and
			// _soundVolume is set before soundEnabled so that enabling pushes 1 into NGUITools.
			bgmEnabled = true;
			_soundVolume = 1f;
			soundEnabled = true;
			InitListener();
			if (mListener == null)
			{
				Singleton<LogManager>.Instance.Log("AudioListener error.");
				// Without a listener the music source is never created, and later music calls only
				// log.
				return;
			}
			InitBgm();
		}

		void InitListener()
		{
			if (mListener == null)
			{
				// Search order is any existing listener, then a new one on the startup object,
				// then one on a Sound object, which is created and kept across scene loads if
				// absent.
				mListener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
				if (mListener == null)
				{
					U2dStartup startup = FindObjectOfType(typeof(U2dStartup)) as U2dStartup;
					if (null != startup)
					{
						mListener = startup.gameObject.AddComponent<AudioListener>();
					}
					else
					{
						GameObject gobj = GameObject.Find("Sound");
						if (gobj == null)
						{
							gobj = new GameObject("Sound");
							DontDestroyOnLoad(gobj);
						}

						mListener = gobj.gameObject.AddComponent<AudioListener>();
					}
				}
			}
		}

		void InitBgm()
		{
			// Reuses an AudioSource already on the listener's object instead of adding a second
			// one.
			if ((_bgm = mListener.gameObject.GetComponent<AudioSource>()) == null)
			{
				_bgm = mListener.gameObject.AddComponent<AudioSource>();
			}

			_bgm.loop = true;
		}

		/// <summary>
		/// 注册声音资源
		/// </summary>
		/// <param name="name">声音资源在资源映射表中的key.</param>
		/// <param name="audioClip">注册的声音文件</param>
        public void RegisterAudioClip(string name, AudioClip audioClip)
        {
			AudioClip tmp;
			if (audioClips.TryGetValue(name, out tmp))
			{
				// Registering the same clip again does nothing, and a different clip under the
				// same name destroys the old clip first.
				if (tmp == audioClip)
				{
					return;
				}
				UnregisterAudioClip(name);
			}

			audioClips.Add(name, audioClip);
        }

		/// <summary>
		/// 注销声音资源
		/// </summary>
		/// <param name="name">声音资源在资源映射表中的key.</param>
		public void UnregisterAudioClip(string name)
		{
			AudioClip tmp;
			if (audioClips.TryGetValue(name, out tmp))
			{
				Object.Destroy(tmp);
				audioClips.Remove(name);
			}
		}

		public bool ContainsAudioClip(string name)
		{
			return audioClips.ContainsKey(name);
		}

		public AudioClip FindAudioClip(string name)
		{
			AudioClip tmp;
			if (audioClips.TryGetValue(name, out tmp))
			{
				return tmp;
			}

			return null;
		}

		/// <summary>
		/// 设置播放的背景音乐
		/// </summary>
		/// <param name="name">绑定的声音资源名.</param>
		public void SetBgm(string name)
		{
			if (_bgm == null)
			{
				Singleton<LogManager>.Instance.Log("背景音乐源尚未初始化.");
				return;
			}

			AudioClip clip = FindAudioClip(name);
			if (clip == null)
			{
				Singleton<LogManager>.Instance.Log(string.Format("{0} 指定的音乐没有被绑定", name));
				return;
			}

			// Switching clips stops playback but does not start the new clip, so PlayBgm must
			// follow.
			if (_bgm.clip != clip)
			{
				StopBgm();
				_bgm.clip = clip;
			}
		}

		/// <summary>
		/// 播放背景音乐
		/// </summary>
        public void PlayBgm(bool loop)
        {
			if (_bgm == null)
			{
				Singleton<LogManager>.Instance.Log("背景音乐源尚未初始化.");
				return;
			}

			if (!this.bgmEnabled)
			{
				return;
			}

			if (loop != _bgm.loop)
			{
				// Loop mode is applied first, and a source that is already playing is not
				// restarted.
				_bgm.loop = loop;
			}

			if (!_bgm.isPlaying)
            {
				_bgm.Play();
            }
        }

		public void PlayBgmOnce()
		{
			PlayBgm(false);
		}

		public void PlayBgm()
		{
			PlayBgm(true);
		}

		/// <summary>
		/// 停止播放背景音乐
		/// </summary>
        public void StopBgm()
        {
			if (_bgm == null)
			{
				Singleton<LogManager>.Instance.Log("背景音乐源尚未初始化.");
				return;
			}

			if (_bgm.isPlaying)
			{
				_bgm.Stop();
			}
        }

		/// <summary>
		/// 播放一个音效
		/// </summary>
		/// <param name="name">绑定的资源名.</param>
        public void PlaySound(string name)
        {
			if (!this.soundEnabled)
			{
				return;
			}

			AudioClip clip = FindAudioClip(name);
			if (clip == null)
			{
				Singleton<LogManager>.Instance.Log(string.Format("{0} 指定的音效没有被绑定", name));
				return;
			}

			U2DHelper.Instance.StartCoroutine(CoroutinePlaySound(clip));
        }

		IEnumerator CoroutinePlaySound(AudioClip clip)
		{
			if (null == clip)
			{
				yield break;
			}

			AudioSource audioSource = FindAudioSource();
			if (null == audioSource)
			{
				yield break;
			}

			audioSource.clip = clip;
			audioSource.Play();
			// The source is held for the clip's length, then detached from the clip and returned
			// to the pool.
			yield return new WaitForSeconds(audioSource.clip.length);
			audioSource.clip = null;

			FreeAudioSource(audioSource);
		}

		AudioSource FindAudioSource()
		{
			if (audioSourcePool.Count <= 0)
			{
				// The pool grows one source at a time, only when it is empty.
				CreateAudioSource(1);
			}

			AudioSource audioSource = audioSourcePool.Dequeue();
			audioSource.gameObject.SetActive(true);
			return audioSource;
		}

		public void CreateAudioSource(int num)
		{
			if (null == rootTrans)
			{
				GameObject go = new GameObject("-AudioSource");
				rootTrans = go.transform;
			}

			GameObject goAudio;
			for (int i = 0; i < num; ++i)
			{
				goAudio = new GameObject();
				goAudio.name = string.Format("AudioSource-" + goAudio.GetInstanceID());
				goAudio.transform.parent = rootTrans;
				goAudio.transform.position = mListener.transform.position;
				audioSourcePool.Enqueue(goAudio.AddComponent<AudioSource>());
			}
		}

		public void FreeAudioSource(AudioSource audioSource)
		{
			audioSource.gameObject.SetActive(false);
			audioSourcePool.Enqueue(audioSource);
		}

		public override void SwitchScene(int level)
		{
 			base.SwitchScene (level);
			// Only the queue is emptied and the source objects are not destroyed here; sources
			// still playing re-enter the pool when their coroutine ends.
			audioSourcePool.Clear ();
		}

		/// <summary>
		/// 销毁
		/// </summary>
		public override void Dispose()
		{
			// Stops and detaches the music before destroying the source and listener components,
			// then destroys every registered clip.
			StopBgm();
			_bgm.clip = null;
			Object.Destroy(_bgm);
			Object.Destroy(mListener);
			foreach (KeyValuePair<string, AudioClip> kv in audioClips)
			{
				Object.Destroy(kv.Value);
			}

			audioClips.Clear();

			base .Dispose ();
		}
		#endregion
	}
}
