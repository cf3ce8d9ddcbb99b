/*
 * Prepares a dialog's game object at most once per name. It returns at once if the object already
 * exists. A second request for a name that is still loading waits for the first, and otherwise the
 * object is built from registered raw data or from an asset bundle file on disk. loadingList is
 * shared state naming the loads in progress. The finally block removes the name even when the
 * coroutine stops early, so a failed load does not block later requests. SgmrzDlgCreateStrategy
 * only exposes the singleton instance.
 */
using UnityEngine;
using System.Collections;
using U2D.ViewModel.ViewMgrs;
using U2D.Mgrs.Log;
using System.IO;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.ViewModel.Dlgs.Ctrls.Intenal;
using System.Collections.Generic;

public class SgmrzDlgCreateStrategy: Singleton<InternalSgmrzDlgCreateStrategy> {
}

public class InternalSgmrzDlgCreateStrategy : InternalDefaultCreateStrategy
{
    /// <summary>
    /// Names whose load has started and not yet ended.
    /// </summary>
    List<string> loadingList = new List<string>();

    public override IEnumerator PrepareDlg(string name, string url)
    {
        if (null != DlgMgr.Instance.GetDlgGameObject(name))
            yield break;

        // A second request for a name that is still loading waits one frame at a time until the
        // first load has created the dialog object or has finished.
        if (loadingList.Contains(name))
        {
            while(null == DlgMgr.Instance.GetDlgGameObject(name) && loadingList.Contains(name))
                yield return 0;
            yield break;
        }    

        try
        {
            loadingList.Add(name);

            if (DlgMgr.Instance.IsRegisterDlgRawData(name))
            {
                yield return U2DHelper.Instance.StartCoroutine( DlgMgr.Instance.CreateDlgGameObject(name, false));
                // Raw data is unregistered after use, so later requests take the file path unless
                // it is registered again.
                DlgMgr.Instance.UnRegisterDlgRawData(name);
            }
            else
            {
                AssetBundle assetBundle = null;
                if (!File.Exists(url))
                {
                    LogManager.Instance.LogWarning(string.Format("无法找到文件:{0}", url));
                    // A missing file logs a warning and ends here; finally still clears the name.
                    yield break;
                }
                assetBundle = AssetBundle.CreateFromFile(url);
                DlgMgr.Instance.CreateDlgGameObject(name, assetBundle, true);
            }
        }
        finally
        {
            loadingList.Remove(name);
        }
    }
}
