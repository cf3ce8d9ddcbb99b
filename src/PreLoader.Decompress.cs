/*
 * Runs as a coroutine. It marks changed dialogs for later and decompresses only the preload
 * dialogs that LoadUtil still reports as needing it. Each one is decompressed fully before its md5
 * is recorded.
 */
using System.Collections;
using System.Collections.Generic;
using U2D.LoadRes.Context;

public partial class PreLoader
{
	#region 解压
	/// <summary>
	/// 比较 checksum.txt 与本地保存的对话框md5：md5不同或本地没有的对话框登记在 "toBeUpdateDlgs"，
	/// 打开时再解压（LoadUtil.IsDecompressDlg）；预加载列表里的对话框现在就解压，并保存本地md5。
	/// </summary>
	private IEnumerator DecompressDlg()
	{
		LoadLocalMd5();

		Dictionary<string, string> toBeUpdateDlgs = new Dictionary<string, string>();
		foreach (KeyValuePair<string, string> pair in curDlgMd5)
		{
			string md5;
			if (!localDlgMd5.TryGetValue(pair.Key, out md5) || md5 != pair.Value)
			{
				toBeUpdateDlgs.Add(pair.Key, pair.Value);
			}
		}
		U2dLoadResCache.Instance.RegisterResource("toBeUpdateDlgs", new U2D.LoadRes.LoadedResContext(toBeUpdateDlgs, new U2D.LoadRes.NullLoadResCacheStrategy()));

		foreach (string name in toBePreLoad)
		{
			if (!LoadUtil.IsDecompressDlg(name))
			{
				continue;
			}
			yield return StartCoroutine(LoadUtil.CoroutineDecompressDlg(name));
			// Assumes every dialog that IsDecompressDlg accepts is still a key in toBeUpdateDlgs;
			// if it is not, the indexer throws and the local md5 table is not saved.
			localDlgMd5[name] = toBeUpdateDlgs[name];
			toBeUpdateDlgs.Remove(name);
		}
		// Saved once after the loop, so an interruption loses the md5 values recorded this run.
		SaveLocalMd5();
	}
	#endregion
}
