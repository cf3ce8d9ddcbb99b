/*
 * Takes a downloaded asset bundle, pulls out the text asset named after the dialog, and writes its
 * bytes to a Dlgs folder under the persistent data path. If the write fails, the bytes are handed
 * to DlgMgr to keep in memory instead, and proccessOk records which of the two paths was taken.
 * Once extraction has started, the bundle is unloaded whether the write succeeded or failed.
 */
using UnityEngine;
using U2D.DesignPattern;
using U2D.LoadRes;
using System.IO;
using U2D.ViewModel.ViewMgrs;
using U2D.Mgrs.Log;

namespace U2D.LoadRes.Context
{
    public class DlgDecompressLoadContext : AssetBundleLoadContext
    {
        /// <summary>
        /// 对话框名称
        /// </summary>
        private string name;

        public DlgDecompressLoadContext(string name, string url)
            : base(url)
        {
            this.name = name;
        }

        public override bool IsAssetBundle
        {
            get
            {
                return false;
            }
        }

        public bool proccessOk { get; set; }

        /// <summary>
        /// 解压
        /// </summary>
        public override void DefaultOnLoadComplete()
        {
            AssetBundle ab = this.Resource as AssetBundle;
            if (null == ab)
            {
                // A Resource that is not an AssetBundle ends here without setting proccessOk.
                return;
            }

            Singleton<LogManager>.Instance.Log("Decompress dialog:" + name);

            TextAsset dlg = ab.Load(name, typeof(TextAsset)) as TextAsset;
            byte[] data = dlg.bytes;
            try
            {
                string path = Path.Combine(Application.persistentDataPath, "Dlgs");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Example: the name shop is written as Dlgs/shop.unity3d under the persistent data
                // path, and FileMode.Create replaces any existing file.
                string dlgPath = string.Format("{0}/Dlgs/{1}.unity3d", Application.persistentDataPath, name);
                using (FileStream fs = new FileStream(dlgPath, FileMode.Create))
                {
                    fs.Write(data, 0, data.Length);
                    fs.Close();
                }
                proccessOk = true;

            }
            catch (System.Exception ex)
            {
                //如果失败，将原始数据缓存到内存
                Singleton<LogManager>.Instance.LogWarning(ex.Message);
                Singleton<DlgMgr>.Instance.RegisterDlgRawData(name, data);
                proccessOk = false;
            }
            finally
            {
                if (null != ab)
                {
                    // Unload(true) also releases the objects loaded from the bundle; data already
                    // holds the bytes that were read before this point.
                    ab.Unload(true);
                }
            }
        }
    }
}
