/*
 * Loads the login scene: it resets the managers before the base start, then opens the login dialog
 * and starts the background music once the batch completes.
 */
using System.Collections;
using U2D.DesignPattern;
using U2D.Kernel;
using U2D.LoadRes.Context;
using U2D.Mgrs;
using U2D.Util;

public class LoginLoader : LevelLoader
{
    #region 重载的方法
    public override void Start()
    {
        MgrSchedule.ReInitialized();
        base.Start();

        // Must follow base.Start, which creates dlg.
        dlg.NotifyProgress(1, 1);
    }

    protected override IEnumerator OnLoadComplete(ILoadContext ctx)
    {
        yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("LoginDlg", string.Empty));
        yield return StartCoroutine(AudioClipUtil.CoroutineLoadAudioClip("background", UnityEngine.AudioType.MPEG));

        Singleton<SoundMgr>.Instance.SetBgm("background");

        Singleton<SoundMgr>.Instance.PlayBgm();
    }
    #endregion
}
