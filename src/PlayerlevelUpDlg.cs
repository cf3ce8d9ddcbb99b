/*
 * Plays a level-up sprite animation with its sound, then uses the flags given to SetInfo to decide
 * what comes next. Create resets the flags and starts ShowLevelUpAni. The coroutine waits for the
 * sound clip and for the animation before it reads the flags, so SetInfo values given after Create
 * are the ones used. In combat the flags choose between opening ShowScoreDlg and closing, and
 * closing can also return to the dialog shown before combat. Outside combat the dialog just
 * closes.
 */
using System.Collections;
using UnityEngine;
using U2D.Util;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.ViewModel.Dlgs.Ctrls;
using System.Collections.Generic;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.ViewMgrs;

public class PlayerlevelUpDlg : Dialog
{
    public const string Name = "PlayerlevelUpDlg";

    /// <summary>
    /// 本对话框的控件消息号
    /// </summary>
    public class CMD
    {
        public const int CLOSE = UICtlMsg.CM_CLOSE;
        public const int IS_VISIBLE = UICtlMsg.CM_GET_VISIBLED;
    }

    bool isChaoYue;
    int dungeonLevel = -1;
    bool cleanFightDlg;
    bool showScoreDlg;
    public PlayerlevelUpDlg(string name, CmdTarget parent) : base(name, parent)
    {
    }

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }
        AudioClipUtil.LoadAudioClip("level-up", AudioType.WAV);
        isChaoYue = false;
        showScoreDlg = false;
        dungeonLevel = -1;
        cleanFightDlg = false;
        CmdTarget spriteOb = GetCmdTarget("LevelUpSprite");
        if (null != spriteOb)
        {
            spriteOb.Visibled = false;
        }
        StartCoroutine(ShowLevelUpAni());
     
      
        return true;
    }

    public void SetInfo(Hashtable table)
    {
        // Every key must be present with the matching type; unboxing the null that a missing key
        // returns throws.
        showScoreDlg = (bool)table["showScoreDlg"];
        isChaoYue = (bool)table["isChaoYue"];
        dungeonLevel = (int)table["dungeonLevel"]; 
        cleanFightDlg = (bool)table["cleanFightDlg"];
    }

  

    IEnumerator ShowLevelUpAni()
    {

        CmdTarget spriteOb = GetCmdTarget("LevelUpSprite");
        if(null == spriteOb)
        {
            yield break;
        }
        // Polls once per frame until the clip requested in Create has loaded, so the sound and the
        // animation start together.
        while (null == SoundMgr.Instance.FindAudioClip("level-up"))
        {
            yield return 0;
        }
        
        AudioClipUtil.PlaySound("level-up");
        UISpriteAnimation ani = spriteOb.GetComponent<UISpriteAnimation>();
        ani.enabled = true;
        spriteOb.Visibled = true;
        ani.Reset();
        while (ani.isPlaying)
        {   
            yield return 0;
        }
        
        // If the dialog was hidden while the animation played, the coroutine stops here and skips
        // every follow-up step.
        if (!Visibled)
        {
            yield break;
        }
        spriteOb.Visibled = false;
        ani.enabled = false;
        if (MeMgr.Instance.GetMe().IsInCombat())
        {
            if (showScoreDlg)
            {
                Hashtable table = new Hashtable();
                table["dungeonLevel"] = dungeonLevel;
                table["cleanFightDlg"] = cleanFightDlg;
                table["isChaoYue"] = isChaoYue;
                // The table is sent only after the score dialog has finished opening; this branch
                // leaves the level-up dialog itself open.
                yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("ShowScoreDlg", name));
                DlgMgr.SendMsg("ShowScoreDlg", string.Empty, UICtlMsg.CM_CALL_METHOD, "SetInfo", table);
            }
            else
            {
                this.Cleanup();

                if (cleanFightDlg)
                {
                    StartCoroutine(CombatMgr.Instance.ReturnToDlgBeforeCombat());
                }
            }
        }
        else
        {
            this.Cleanup();
        }
        
    }
}
