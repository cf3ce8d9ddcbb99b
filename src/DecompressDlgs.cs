/*
 * Opens UI dialogs through coroutines, first decompressing a dialog's bundle when it is flagged
 * for update, and also loads general portrait sprites and NGUI atlas prefabs. OpenDlg serialises
 * requests per dialog name through loadingDlgName, then either shows an existing dialog or hands
 * off to CoroutineTryOpenDlg, whose two overloads share the isDlgOpening flag and drop the request
 * if the scene changes mid-load. Resources resolve under the cached basePath, while dialog bundles
 * and the checksum file resolve under the persistent data path.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using U2D;
using U2D.DesignPattern;
using U2D.LoadRes;
using U2D.LoadRes.Context;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using U2D.Mgrs.Log;
using tk2dRuntime;
using tk2dxNS;
using UnityEngine;

public class GsConst {
    public const int DAMAGE_TYPE_SKELETON = 1;
    public const int DAMAGE_TYPE_INVAILD_OPERATE = 2;
    public const int DAMAGE_TYPE_SKILL_OP = 3;
    public const int DAMAGE_TYPE_SKILL_ME = 4;
    public const int DAMAGE_TYPE_TIME_OUT = 5;
    public const int DAMAGE_TYPE_POISON = 6;
    public const int DAMAGE_TYPE_RUNE_OPERATE = 7;
    public const int DAMAGE_TYPE_COMBO = 8;

    public const int STATUS_BBCY = 1;
    public const int STATUS_JSJG = 2;
    public const int STATUS_SS = 3;
    public const int STATUS_LYRX = 4;
    public const int STATUS_ZSL = 5;
    public const int STATUS_JDZH = 6;
    public const int STATUS_HC = 7;
    public const int STATUS_LXHD = 8;
    public const int STATUS_GDLL = 9;
    public const int STATUS_SDJX = 10;
    public const int STATUS_WS = 11;
    public const int STATUS_KRJ = 12;
    public const int STATUS_TXBZ = 13;

    public const int MONSTER_FROM_GENERAL = 0;
    public const int MONSTER_FROM_PLAYER = 1;

    /// <summary>
    /// The four message types are bit flags and the all value is their union: 1 | 2 | 4 | 8 = 15,
    /// so a mask can be tested with bitwise AND.
    /// </summary>
    public const int MESSAGE_ALL_TYPE = 15;
    public const int MESSAGE_SYSTEM_TYPE = 1;
    public const int MESSAGE_FRIEND_TYPE = 2;
    public const int MESSAGE_APPLY_TYPE = 4;
    public const int MESSAGE_TALISMAN_TYPE = 8;

    public static string[] POlAR_LIST = new string[] { "Metal", "Wood", "Water", "Fire", "Earth" };
    /// <summary>
    /// Listed in screen reading order, row by row from top left to bottom right, so the values come
    /// out as 4, 0, 5, 1, 2, 6, 3, 7 rather than ascending.
    /// </summary>
    public static int[] DIR_LIST = new int[] { ALLDIR.TOPLEFT, ALLDIR.TOP, ALLDIR.TOPRIGHT, ALLDIR.LEFT, 
        ALLDIR.RIGHT, ALLDIR.BOTTOMLEFT, ALLDIR.BOTTOM, ALLDIR.BOTTOMRIGHT};
    public static int[] QUALITY_LIST = new int[] { 1, 2, 3, 4, 5 };

    public const int MAIN_GENERAL = 1;
    public const int ASSISTANT_GENERAL = 2;

    //general icon type
    public const int GENERAL_ICON = 1;       //20_20
    public const int GENERAL_COMBATICON = 2; //40_40
    public const int GENERAL_PORTRAIT = 3;   //80_80
    public const int GENERAl_CARD = 4;       //320_640

    //武将列表的类型与武将的SubType
    public const int ALL_GENERAL_TYPE_GENERAL = 1;
    public const int ALL_GENERAL_TYPE_MATERIAL = 2;
    public const int GENERAL_SUB_TYPE_MATERIAL = 2;
    public const int GENERAL_SUB_TYPE_PAWN = 3;

    //劝降书的道具classId
    public const int QUAN_BOOK_WHITE_CLASS_ID = 5040;
    public const int QUAN_BOOK_YELLOW_CLASS_ID = 5041;
    public const int QUAN_BOOK_BLUE_CLASS_ID = 5042;
    public const int QUAN_BOOK_RED_CLASS_ID = 5043;
    public const int QUAN_BOOK_PURPLE_CLASS_ID = 5044;
}

public class LoadUtil {

    public const string DLG_CHECKSUM = "/Dlgs/checksum.txt";

    /// <summary>
    /// Holds the names of dialogs currently inside OpenDlg; only key presence matters, and it acts
    /// as a per-name lock so two OpenDlg runs for the same name never overlap.
    /// </summary>
    private static Dictionary<string, bool> loadingDlgName = new Dictionary<string, bool>();
    /// <summary>
    /// Shared by both CoroutineTryOpenDlg overloads to mark that a dialog load is underway; each
    /// clears it in a finally block.
    /// </summary>
    private static bool isDlgOpening = false;
    private static int version = 0;
    public static int Version {
        get {
            return version;
        }
    }

    public static ProgressDialog ShowPreLoadingDlg(){
        GameObject progressDlg = GameObject.Find("ProgressDlg");
        if (null == progressDlg)
        {
            GameObject prefab = Resources.Load("Prefab/ProgressDlg", typeof(GameObject)) as GameObject;
            progressDlg = Object.Instantiate(prefab) as GameObject;
            GameObject parent = GameObject.Find(progressDlg.GetComponent<UIDlgProperty>().ParentName);
            // set node 
            Vector3 _createInPos = progressDlg.transform.localPosition;
            Vector3 _createInRot = progressDlg.transform.localEulerAngles;
            Vector3 _createInSca = progressDlg.transform.localScale;

            progressDlg.transform.parent = parent.transform;

            // init node
            progressDlg.transform.localPosition = _createInPos;
            progressDlg.transform.localEulerAngles = _createInRot;
            progressDlg.transform.localScale = _createInSca;
        }
        return progressDlg.GetComponent<ProgressDialog>();
    }

    /// <summary>
    /// Starts the load on the helper's coroutine runner and returns at once, so the caller cannot
    /// wait for it; it also bypasses OpenDlg's per-name lock.
    /// </summary>
    public static void TryOpenDlg(string name, string closeDlgName) {
        U2DHelper.Instance.StartCoroutine(CoroutineTryOpenDlg(name, closeDlgName));
    }

    public static IEnumerator OpenDlg(string name, string closeDlgName = "") {
        while (loadingDlgName.ContainsKey(name)) {
            yield return 0;
        }
        // No yield lies between the ContainsKey check and Add, and coroutines run on the main
        // thread, so no other caller can add the key in between.
        loadingDlgName.Add(name, true);
        try {
            if (IsDecompressDlg(name)) {
                yield return U2DHelper.Instance.StartCoroutine(CoroutineDecompressDlg(name));
            }
            CmdTarget dlg = DlgMgr.GetCmdTarget(name);
            // A reopenable dialog is reloaded only when hidden or mid-close, after waiting for the
            // close to finish; if it is visible and not closing, nothing happens and closeDlgName
            // stays open.
            if (null != dlg && dlg is ReOpenDlg) {
                ReOpenDlg reOpenDlg = dlg as ReOpenDlg;
                if (!DlgMgr.SendMsg(name, null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>()
                    || reOpenDlg.IsClose) {
                    while (reOpenDlg.IsClose) {
                        yield return 0;
                    }
                    yield return U2DHelper.Instance.StartCoroutine(CoroutineTryOpenDlg(name, closeDlgName));
                }
            } else if (null != dlg && dlg.IsInit) {
                if (!DlgMgr.SendMsg(name, null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>()) {
                    DlgMgr.SendMsg(name, null, UICtlMsg.CM_SET_VISIBLED, true, 0);
                }
                if (!string.IsNullOrEmpty(closeDlgName)) {
                    DlgMgr.SendMsg(closeDlgName, null, UICtlMsg.CM_CLOSE, 0, 0);
                }
                yield break;
            } else {
                yield return U2DHelper.Instance.StartCoroutine(CoroutineTryOpenDlg(name, closeDlgName));
            }
        } finally {
            // Runs on normal completion and on yield break, releasing the name so a waiting
            // OpenDlg for the same dialog can proceed.
            loadingDlgName.Remove(name);
        }
    }

    public static IEnumerator CoroutineTryOpenDlg(string name, string closeDlgName = "") {
        if (string.IsNullOrEmpty(name)) {
            yield break;
        }

        // Snapshot of the current scene index; if another scene loads during decompression, the
        // open is abandoned.
        int loadedLevel = Application.loadedLevel;

        // Skips just one frame when another load is underway; it does not wait for the flag to
        // clear.
        if (isDlgOpening) {
            yield return 0;
        }
        // A name such as ShopDlg becomes the persistent data path followed by
        // /Dlgs/ShopDlg.unity3d.
        string path = GetDlgPath(string.Format("/Dlgs/{0}.unity3d", name));
        try {
            isDlgOpening = true;
            if (IsDecompressDlg(name)) {
                yield return U2DHelper.Instance.StartCoroutine(CoroutineDecompressDlg(name));
            }
            if (loadedLevel != Application.loadedLevel)
            {
                yield break;
            }
            yield return U2DHelper.Instance.StartCoroutine(DlgMgr.OpenDlg(name, path));
            // The close is sent only at the end of the frame in which the new dialog was opened.
            yield return new WaitForEndOfFrame();
            DlgMgr.SendMsg(closeDlgName, null, UICtlMsg.CM_CLOSE, 0, 0);
        } finally {
            isDlgOpening = false;
        }
    }

    public static IEnumerator CoroutineTryOpenDlg(string name, ILoadContext[] preLoaders) {
        int loadedLevel = Application.loadedLevel;
        // Unlike the other overload, this one polls every frame until no other load holds the
        // flag.
        while (isDlgOpening) {
            yield return 0;
        }
        try {
            isDlgOpening = true;
            if (IsDecompressDlg(name)) {
                yield return U2DHelper.Instance.StartCoroutine(CoroutineDecompressDlg(name));
            }
            if (loadedLevel != Application.loadedLevel)
            {
                yield break;
            }
            if (preLoaders == null || preLoaders.Length <= 0) {
                // With no preloaders it falls back to the plain overload; that nested call finds
                // isDlgOpening already set by this coroutine, so it skips one frame before
                // loading.
                yield return U2DHelper.Instance.StartCoroutine(CoroutineTryOpenDlg(name,string.Empty));
                yield break;
            }
            string basePath = U2dLoadResCache.Instance.GetResource<string>("basePath");
            // int.Parse throws if the cached version text is not a number.
            int version = int.Parse(U2dLoadResCache.Instance.GetResource<string>("version"));
            XmlBatchLoadContext batchCtx = new XmlBatchLoadContext(basePath, version);
            batchCtx.OnLoadFailed += HandleBatchCtxOnLoadFailed;
            batchCtx.OnLoadComplete += HandleBatchCtxOnLoadComplete;

            // Preloaders download together as one batch; a failure is only logged by
            // HandleBatchCtxOnLoadFailed, and the dialog is still opened afterwards if the scene
            // has not changed.
            foreach (ILoadContext ctx in preLoaders) {
                batchCtx.Add(ctx);
            }

            yield return U2DHelper.Instance.StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(batchCtx));

            if (loadedLevel != Application.loadedLevel) {
                isDlgOpening = false;
                yield break;
            }

            string path = GetDlgPath(string.Format("/Dlgs/{0}.unity3d", name));
            yield return U2DHelper.Instance.StartCoroutine(DlgMgr.OpenDlg(name, path));
        } finally {
            isDlgOpening = false;
        }
    }

    public static bool IsDecompressDlg(string name) {
        // All four tests must pass: the name is listed for update, the dialog uses the internal
        // creation strategy, no raw data is registered for it, and no game object exists for it
        // yet; && stops at the first false test.
        return U2dLoadResCache.Instance.GetResource<Dictionary<string, string>>("toBeUpdateDlgs").ContainsKey(name)
            && Singleton<InternalSgmrzDlgCreateStrategy>.Instance == DlgMgr.GetCmdTarget(name).Stratege
            && !Singleton<DlgMgr>.Instance.IsRegisterDlgRawData(name)
            && null == Singleton<DlgMgr>.Instance.GetDlgGameObject(name);
    }

    public static IEnumerator CoroutineDecompressDlg(string fileName) {
        
        // The bundle path sits under the cached base path; failure is only logged, so callers go
        // on to open the dialog regardless.
        DlgDecompressLoadContext ctx = new DlgDecompressLoadContext(fileName, GetResourcePath(string.Format("/Dlgs/{0}.unity3d", fileName)));
        ctx.OnLoadFailed += delegate(ILoadContext _ctx) {
            Singleton<LogManager>.Instance.LogError(_ctx.ErrorCode);
        };
        ctx.OnLoadComplete += delegate(ILoadContext _ctx) {
            Singleton<LogManager>.Instance.Log(string.Format("{0} decompress successfully.", fileName));
        };
        yield return U2DHelper.Instance.StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(ctx));
    }

    public static void SaveLocalMd5(Dictionary<string, string> localDlgMd5) {
        // FileMode.Create truncates any existing file, so a successful write leaves only the given
        // entries, one per line as key:value, e.g. ShopDlg and abc give ShopDlg:abc; any exception
        // is caught and logged as a warning, leaving the caller unaware.
        string filePath = GetDlgPath(DLG_CHECKSUM);

        try {
            using (FileStream fs = new FileStream(filePath, FileMode.Create)) {
                using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8)) {
                    foreach (KeyValuePair<string, string> pair in localDlgMd5) {
                        sw.WriteLine(string.Format("{0}:{1}", pair.Key, pair.Value));
                    }
                    sw.Close();
                }
                fs.Close();
            }
        } catch (System.Exception ex) {
            Singleton<LogManager>.Instance.LogWarning("无法写入对话框md5信息，下次启动将重新解压。Err:" + ex.Message);
        }
    }

    private static void HandleBatchCtxOnLoadComplete(ILoadContext ctx) {

    }

    private static void HandleBatchCtxOnLoadFailed(ILoadContext ctx) {
        Singleton<LogManager>.Instance.LogError(ctx.ErrorCode);
    }

    /// <summary>
    /// 读取武将4种类型图片，读取容器配置表，if表中有该图片size则直接加载，反之读取该图片并加到容器配置表中
    /// </summary>
    public static IEnumerator CoroutineSetGeneralContainer(GeneralImg imageOb, string containerName,string imageName)
    {
        // A collection named containerName that already exists is reused directly, skipping the
        // download.
        U2DSpriteCollectionData _data = tk2dx.FindSpriteCollectionData(containerName);
        if(null != _data)
        {
            imageOb.SetSprite(_data, imageName);
            yield break;
        }

        string _path = "/Heros/" + imageName + ".png";
        TextureLoadContext ctx = new TextureLoadContext(GetResourcePath(_path));

        yield return U2DHelper.Instance.StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(ctx));//图片减载完成后

        // Checked again after the download because another caller loading the same image may have
        // created the collection meanwhile; only when still missing is a new one built, explicitly
        // sized 320 by 640 from the whole texture.
        if(null == (_data = tk2dx.FindSpriteCollectionData(containerName)))//再次尝试读取容器
        {
            Texture texture = ctx.GetTexture2D();
            tk2dSpriteCollectionData tk2dData = SpriteCollectionGenerator.CreateFromTexture(texture, tk2dSpriteCollectionSize.Explicit(320, 640), new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            _data = tk2dx.CreateSpriteCollectionData(tk2dData);
        }
        //如果其他怪物或武将加载了该图片，则容器中将已经保存该图片信息
        //而此处_data不为空，不走路径
        imageOb.SetSprite(_data, imageName);
    }

    public static IEnumerator CoroutineLoadPrefab(AssetBundleLoadContext ctx)
    {
        yield return U2DHelper.Instance.StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(ctx));
    }

    public static string GetResourcePath(string path) {
        // A null or empty path yields null; otherwise the cached base path is put in front.
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        return U2dLoadResCache.Instance.GetResource<string>("basePath") + path;
        
    }

    public static string GetDlgPath(string path) {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        // Same rule as GetResourcePath but rooted at the persistent data path.
        return Application.persistentDataPath + path;
    }

    public static IEnumerator ShowLoadingDlg(bool show) {
        LoadingDlg loadingDlg = DlgMgr.GetCmdTarget<LoadingDlg>("LoadingDlg");
        // Showing happens only for an initialised, hidden dialog and any other show request does
        // nothing, while a hide request always calls Hide.
        if (show && loadingDlg.IsInit && !loadingDlg.Visibled) {
            yield return U2DHelper.Instance.StartCoroutine(loadingDlg.Show());
        } else if (!show) {
            loadingDlg.Hide();
        }
    }
    //加载ngui资源
    public static void LoadNGUIPrefab(LoadContextDelegate.onLoadComplete completeFunc,LoadContextDelegate.onLoadFailed loadFailedFunc,List<string> nameList)
    {
        // Names whose object already exists in the scene are skipped by CreateAtlasLoader; if none
        // remain, no download starts and completion is signalled directly through
        // NotifyLoadComplete.
        int _assetVersion = int.Parse(U2dLoadResCache.Instance.GetResource<string>("version"));
        XmlBatchLoadContext loadCtx = new XmlBatchLoadContext(U2dLoadResCache.Instance.GetResource<string>("basePath"), _assetVersion);
        loadCtx.OnLoadComplete += completeFunc;
        loadCtx.OnLoadFailed += loadFailedFunc;

        foreach (string _name in nameList)
        {
            NGUIPrefabLoadContext atlasLoader = CreateAtlasLoader(_name);
            if (atlasLoader == null)
                continue;
            loadCtx.Add(atlasLoader);
        }
        if (loadCtx.Count > 0)
            U2DHelper.Instance.StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(loadCtx));
        else
            loadCtx.NotifyLoadComplete();
    }

    public static void LoadNGUIPrefab(LoadContextDelegate.onLoadComplete completeFunc, LoadContextDelegate.onLoadFailed loadFailedFunc, string name)
    {
        int _assetVersion = int.Parse(U2dLoadResCache.Instance.GetResource<string>("version"));
        XmlBatchLoadContext loadCtx = new XmlBatchLoadContext(U2dLoadResCache.Instance.GetResource<string>("basePath"), _assetVersion);
        loadCtx.OnLoadComplete += completeFunc;
        loadCtx.OnLoadFailed += loadFailedFunc;

        // An object already present in the scene means completion is signalled at once, without a
        // download.
        NGUIPrefabLoadContext atlasLoader = CreateAtlasLoader(name);
        if (atlasLoader == null)
            loadCtx.NotifyLoadComplete();
        else
        {
            loadCtx.Add(atlasLoader);
            U2DHelper.Instance.StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(loadCtx));
        }
    }

    public static NGUIPrefabLoadContext CreateAtlasLoader(string name)
    {
        // A scene object with this name means the atlas is present, so null is returned; a null or
        // empty name skips the check and still yields a context built from /Atlas/.unity3d.
        if (!string.IsNullOrEmpty(name))
        {
            GameObject go = GameObject.Find(name);
            if (null != go)
            {
                return null;
            }
        }

        return new NGUIPrefabLoadContext(name, GetResourcePath(string.Format("/Atlas/{0}.unity3d", name)));
    }
}
