/*
 * Plays a U2DAnimatedSprite once as a sequence step, placed over the centre of a group of runes.
 * The constructor keeps the rune list of the last AddPolarInfo that holds four or more runes. On
 * the first Running call SetPos finds the runes' bounding box, maps its centre from the tk2dCamera
 * view into the fight UI camera and places the sprite there, and Running then returns without
 * playing until the SeqMgr frame value has moved on. On a later call it shows the sprite, hides it
 * again when the animation completes, restarts playback and marks the node started and ended.
 */
using System;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Mgrs.Log;
using U2D.Util;
using U2D.ViewModel;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;
using Object = UnityEngine.Object;

public class ActionAnimation : ExecuteNode
{
    private U2DAnimatedSprite sprite;
    private List<int> runeList;
    private bool hasSetPos;

    public ActionAnimation(U2DAnimatedSprite sprite, List<AddPolarInfo> runeList)
    {
        this.sprite = sprite;
        // A later match overwrites an earlier one, so the last entry with at least four runes
        // wins. If no entry qualifies, runeList stays null and SetPos leaves the sprite's position
        // unchanged.
        foreach (AddPolarInfo addInfo in runeList)
        {
            if (addInfo.runeList.Count >= 4)
            {
                this.runeList = addInfo.runeList;
            }
        }
    }

   
    private long startFrame;
    public override void Running()
    {
        if (null != sprite)
        {
            if (!hasSetPos)
            {
                startFrame = SeqMgr.Instance.getCurFrame();
                SetPos();
            }
            // Skips the frame on which the position was set, so playback starts no earlier than
            // the next frame value.
            if (SeqMgr.Instance.getCurFrame() == startFrame)
            {
                return;
            }
            sprite.visible = true;
            sprite.AnimationCompleted = s =>
            {
                sprite.visible = false;
            };
            sprite.Reset();
            sprite.Play();
        }
        _isEnd = true;
        _start = true;
    }

    void SetPos()
    {
        hasSetPos = true;
        if (runeList == null || runeList.Count <= 0)
        {
            return;
        }
        // The bounds start inverted so the first rune replaces them. Each rune spans its position
        // plus or minus half its size; for example, x 100 with width 40 covers 80 to 120.
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (int runeId in runeList)
        {
            ShowRune rune = CustomRune.GetCustomRune(runeId) as ShowRune;
            float x = rune.position.x - rune.size.x / 2f;
            float rightx = rune.position.x + rune.size.x / 2f;
            if (minX > x)
            {
                minX = x;
            }
            if (maxX < rightx)
            {
                maxX = rightx;
            }
            float topY = rune.position.y + rune.size.y / 2f;
            float y = rune.position.y - rune.size.y / 2f;
            if (minY > y)
            {
                minY = y;
            }
            if (maxY < topY)
            {
                maxY = topY;
            }
        }
        // The box centre goes world to screen through tk2dCamera, then screen to world through the
        // fight UI camera, so the sprite lands over the runes in UI space.
        Vector3 runePos = Singleton<ProjectObjectMgr>.Instance.Take("Fight UI Root (2D)/Camera").camera.ScreenToWorldPoint(
            Singleton<ProjectObjectMgr>.Instance.Take("tk2dCamera").camera.WorldToScreenPoint(
                new Vector2((maxX + minX) / 2, (maxY + minY) / 2)
                )
            );

        var fightDlg = DlgMgr.GetCmdTarget("FightDlg");
        Transform target = (Transform)fightDlg;
        // The sprite's depth is 0.02 less than the fight dialog's z.
        float depth = target.position.z - 0.02f;

        sprite.transform.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);
        sprite.depth = depth;
        sprite.position = runePos;
        sprite.layerName = "UI";
    }

}
