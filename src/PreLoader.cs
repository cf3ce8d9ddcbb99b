/*
 * Starts the game from nothing. It downloads application_context.xml and stores the app id, name,
 * showName, version and basePath in U2dLoadResCache. It then downloads the dialog checksum list
 * and feeds the same XML to the base batch loader as a file list, switching to the login state
 * once every file arrives. Each step starts inside the completion handler of the step before it,
 * and a failed download quits the application. Start only registers fonts, so nothing loads until
 * LoadApplicationContext is called.
 */
using UnityEngine;
using System.Collections;
using U2D.LoadRes.Context;
using U2D.DesignPattern;
using U2D.LoadRes;
using System.Collections.Generic;
using U2D.Mgrs.Log;
using U2D;
using U2D.Util;
using System.Xml;
using System.Text;
using System.IO;
using U2D.Fonts;

public partial class PreLoader : LevelLoader
{
	#region 重载的方法
	public override void Start()
	{
		// base.Start is not called, so no batch or dialog exists until LoadApplicationContext
		// runs. Seven SimHei sizes, from 20 to 35, are registered.
		Singleton<FontMgr>.Instance.RegisterFont("SimHei", 20, FontStyle.Normal, new SysFont("SimHei", 20, FontStyle.Normal));
		Singleton<FontMgr>.Instance.RegisterFont("SimHei", 24, FontStyle.Normal, new SysFont("SimHei", 24, FontStyle.Normal));
		Singleton<FontMgr>.Instance.RegisterFont("SimHei", 26, FontStyle.Normal, new SysFont("SimHei", 26, FontStyle.Normal));
		Singleton<FontMgr>.Instance.RegisterFont("SimHei", 28, FontStyle.Normal, new SysFont("SimHei", 28, FontStyle.Normal));
		Singleton<FontMgr>.Instance.RegisterFont("SimHei", 30, FontStyle.Normal, new SysFont("SimHei", 30, FontStyle.Normal));
		Singleton<FontMgr>.Instance.RegisterFont("SimHei", 32, FontStyle.Normal, new SysFont("SimHei", 32, FontStyle.Normal));
		Singleton<FontMgr>.Instance.RegisterFont("SimHei", 35, FontStyle.Normal, new SysFont("SimHei", 35, FontStyle.Normal));
	}

	public void LoadApplicationContext(string args)
	{
		// A null argument starts nothing; any other value is passed to the BinaryFileLoadContext
		// as its second argument.
		if (null == args)
		{
			return;
		}
		string psw = string.Empty;
		psw = args;
		dlg = LoadUtil.ShowPreLoadingDlg();
		BinaryFileLoadContext ctx = new BinaryFileLoadContext("application_context.xml", psw);

		ctx.OnCommitProgress += this.HandleCtxOnCommitProgress;
		ctx.OnLoadComplete += this.HandleCtxOnLoadComplete;
		ctx.OnLoadFailed += this.HandleCtxOnLoadFailed;

		// dlg must exist before the handlers fire, because HandleCtxOnCommitProgress uses it
		// without a null check.
		dlg.NotifyProgress(0, 0);
		StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(ctx));
	}

	private void ParseApplicationContext(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(xml);
		// All four nodes must exist: SelectSingleNode returns null for a missing node, and reading
		// InnerText then throws.
		XmlNode appid = doc.SelectSingleNode("//app/id");

		U2dLoadResCache.Instance.RegisterResource("id", new U2D.LoadRes.LoadedResContext(appid.InnerText, new U2D.LoadRes.NullLoadResCacheStrategy()));
		XmlNode appname = doc.SelectSingleNode("//app/name");
		U2dLoadResCache.Instance.RegisterResource("name", new U2D.LoadRes.LoadedResContext(appname.InnerText, new U2D.LoadRes.NullLoadResCacheStrategy()));
		XmlNode appshowname = doc.SelectSingleNode("//app/showName");
		U2dLoadResCache.Instance.RegisterResource("showName", new U2D.LoadRes.LoadedResContext(appshowname.InnerText, new U2D.LoadRes.NullLoadResCacheStrategy()));
		XmlNode appversion = doc.SelectSingleNode("//app/version");
		U2dLoadResCache.Instance.RegisterResource("version", new U2D.LoadRes.LoadedResContext(appversion.InnerText, new U2D.LoadRes.NullLoadResCacheStrategy()));

		// Web player builds take the base path from the XML; other builds use the StreamingAssets
		// folder.
		if (Application.isWebPlayer)
		{
			XmlNode appBasePath = doc.SelectSingleNode("//app/basePath");
			U2dLoadResCache.Instance.RegisterResource("basePath", new U2D.LoadRes.LoadedResContext(appBasePath.InnerText, new U2D.LoadRes.NullLoadResCacheStrategy()));
		}
		else
		{
			U2dLoadResCache.Instance.RegisterResource("basePath", new U2D.LoadRes.LoadedResContext(Application.streamingAssetsPath, new U2D.LoadRes.NullLoadResCacheStrategy()));
		}
	}

	private void LoadFileList(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(xml);

		// CreateBatchLoader reads version and basePath, so it must run after
		// ParseApplicationContext. The XML that described the app is parsed again here as the
		// batch's file list.
		CreateBatchLoader();
		batchContext.Parse(xml);
		if (batchContext.Count > 0)
		{
			StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(batchContext));
		}
		else
		{
			// When no files are listed, the subclass completion runs directly with a null context.
			this.StartCoroutine(this.OnLoadComplete(null));
		}
	}

	protected override void OnFileLoaded(ILoadContext ctx)
	{
		// Each binary file in the batch is decoded as UTF-8 text and cached under its file name;
		// other kinds of context are ignored.
		if (ctx is BinaryFileLoadContext)
		{
			BinaryFileLoadContext tempCtx = ctx as BinaryFileLoadContext;

			byte[] data = tempCtx.Resource as byte[];
			string content = System.Text.Encoding.UTF8.GetString(data);

			U2dLoadResCache.Instance.RegisterResource(tempCtx.FileName, new U2D.LoadRes.LoadedResContext(content, new U2D.LoadRes.NullLoadResCacheStrategy()));
		}
	}

	protected override IEnumerator OnLoadComplete(ILoadContext ctx)
	{
		yield return this.StartCoroutine(DecompressDlg());

		AudioClipUtil.queryAudioClipPath = this.QueryAudioClipPath;

		Singleton<GameMgr>.Instance.ChangeState(GameMgr.ScenesState.SS_LOGIN_STATE);
        
		// Set at the end so that the base completion coroutine keeps the loading dialog instead of
		// destroying it.
		dontDestroyDlg = true;
	}
	#endregion

	#region 处理loadcontext事件，下载配置
	private void HandleCtxOnLoadFailed(ILoadContext ctx)
	{
		BinaryFileLoadContext tempCtx = ctx as BinaryFileLoadContext;
		Singleton<LogManager>.Instance.Log(tempCtx.FileName + "下载失败！");
		Application.Quit();
	}

	private void HandleCtxOnLoadComplete(ILoadContext ctx)
	{
		BinaryFileLoadContext tempCtx = ctx as BinaryFileLoadContext;

		string content = System.Text.Encoding.UTF8.GetString(tempCtx.Resource as byte[]);

		ParseApplicationContext(content);

		LoadDlgHash(content);
	}

	private void HandleCtxOnCommitProgress(ILoadContext ctx)
	{
		// The per-file bar stays full while the total bar tracks this single download.
		dlg.NotifyProgress(1, ctx.Progress);
	}
	#endregion

	#region 解压
	private void LoadDlgHash(string fileContent)
	{
		TextLoadContext checksumCtx = new TextLoadContext("checksum", LoadUtil.GetResourcePath("/Dlgs/checksum.txt"));

		checksumCtx.OnLoadComplete += (ILoadContext ctx) =>
		{
			// The file-list batch starts only after the checksum table is filled, so curDlgMd5 is
			// ready before any batch file loads.
			curDlgMd5 = new Dictionary<string, string>();
			ParseDlgMd5(curDlgMd5, ctx.Resource as string);

			LoadFileList(fileContent);
		};

		checksumCtx.OnCommitProgress += (ILoadContext ctx) =>
		{
			dlg.NotifyProgress(1, ctx.Progress);
		};

		checksumCtx.OnLoadFailed += (ILoadContext ctx) =>
		{
			Singleton<LogManager>.Instance.LogError("无法下载 /Dlgs/checksum.txt");
			Application.Quit();
		};

		StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(checksumCtx));
	}

	private void ParseDlgMd5(Dictionary<string, string> md5Map, string fileContent)
	{
		md5Map.Clear();
		using (StringReader sr = new StringReader(fileContent))
		{
			string line;
			// Reading stops at the end of the text or at the first empty line; lines that start
			// with # are skipped as comments.
			while (!string.IsNullOrEmpty(line = sr.ReadLine()))
			{
				if (line.StartsWith("#"))
					continue;

				// Splits at the first colon only: "LoginDlg:ab12" gives the key LoginDlg and the
				// value ab12, while "a:b:c" gives a and b:c. Lines without both parts are skipped,
				// and a repeated key keeps the later value and logs a warning.
				string[] words = line.Split(new char[] { ':' }, 2, System.StringSplitOptions.RemoveEmptyEntries);
				if (words.Length != 2)
					continue;

				if (md5Map.ContainsKey(words[0]))
				{
					md5Map[words[0]] = words[1];

					Singleton<LogManager>.Instance.LogWarning(string.Format("checksum表中存在重复的项：{0}", words[0]));
				}
				else
				{
					md5Map.Add(words[0], words[1]);
				}
			}
			sr.Close();
		}
	}

	private void LoadLocalMd5()
	{
		// A missing local checksum file leaves localDlgMd5 as an empty table rather than null.
		localDlgMd5 = new Dictionary<string, string>();

		string path = LoadUtil.GetDlgPath("/Dlgs/checksum.txt");
		if (!File.Exists(path))
			return;

		using (FileStream fs = new FileStream(path, FileMode.Open))
		{
			using (StreamReader sr = new StreamReader(fs, System.Text.Encoding.UTF8))
			{
				ParseDlgMd5(localDlgMd5, sr.ReadToEnd());

				sr.Close();
			}
			fs.Close();
		}
	}

	private void SaveLocalMd5()
	{
		LoadUtil.SaveLocalMd5(localDlgMd5);
	}
	#endregion

	#region private method
	/// <summary>
	/// Assigned to AudioClipUtil.queryAudioClipPath in OnLoadComplete; it passes the name on to
	/// AudioClipMgr.
	/// </summary>
	private Dictionary<string, string> QueryAudioClipPath(string audioName)
	{
		return Singleton<AudioClipMgr>.Instance.GetAudioClip(audioName);
	}
	#endregion

	#region 私有变量
	Dictionary<string, string> curDlgMd5;
	Dictionary<string, string> localDlgMd5;

	static readonly List<string> toBePreLoad = new List<string>
	{
		#region 预加载dlg
        "GongXiangDlg",
        "BackImg1Dlg",
        "LoadingDlg",
        "LoginDlg",
        "MainLoginDlg",
        "MainDlg",
        "CombatGeneralDlg",
        "CheckpointDlg",
        "FightDlg",
        "CombatPlayerInfoDlg",
        "WaitServerDataDlg",
		#endregion
	};
	#endregion
}
