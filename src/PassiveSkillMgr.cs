/*
 * Resolves the special effects a rune can carry in a combat room. specialRuneEffect asks
 * SpecialEffectMgr about each status key in turn and runs every effect that matches, so one rune
 * can fire several. Most effects collect target runes from the room's rune array and pass each
 * one, with the shared destroyRuneByIndex table, to RuneMgr.AddRuneToDestroyList, so the effects
 * add up in that table instead of removing runes themselves. caiHongYuEffect instead rewrites the
 * polar of the runes it picks. Grid math comes from RuneMgr, and random picks come from the room's
 * own source through GetFRandom.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using U2D;
using System.Collections;
using U2D.DesignPattern;
using U2D.Mgrs;

public class PassiveSkillMgr : BaseMgrSingleton<PassiveSkillMgr>
{
	public     override    void    Init ()
    {
        base.Init();
    }
	
	public     override    void    Dispose ()
    {
        base.Dispose();
    }

    /// <summary>
    /// The checks are separate ifs, so their order matters. caiHongYuEffect runs before
    /// xuanWoEffect, so runes it has just set to the trigger's polar are then spared by the vortex
    /// pass.
    /// </summary>
    private void specialRuneEffect(BaseCombatRoom cob, Hashtable destroyRuneByIndex, Rune rune)
    {
        if (SpecialEffectMgr.Instance.IsInStatus(rune, GlobalConst.ZHENFENG, cob))
        {
            zhengFengEffect(cob, destroyRuneByIndex);
        }

        if (SpecialEffectMgr.Instance.IsInStatus(rune, GlobalConst.CAIHONGYU, cob))
        {
            caiHongYuEffect(cob, rune);
        }

        if (SpecialEffectMgr.Instance.IsInStatus(rune, GlobalConst.XUANWO, cob))
        {
            xuanWoEffect(cob, destroyRuneByIndex, rune);
        }

        if (SpecialEffectMgr.Instance.IsInStatus(rune, GlobalConst.HUOYANCHONGFENG, cob))
        {
            huoYanChongFengEffect(cob, destroyRuneByIndex, rune);
        }

        if (SpecialEffectMgr.Instance.IsInStatus(rune, GlobalConst.SHANDIANQIU, cob))
        {
            shanDianQiuEffect(cob, destroyRuneByIndex, rune);
        }

        if (SpecialEffectMgr.Instance.IsInStatus(rune, GlobalConst.LIANSUOFENGBAO, cob))
        {
            lianSuoFengBaoEffect(cob, destroyRuneByIndex, rune);
        }

        if (SpecialEffectMgr.Instance.IsInStatus(rune, GlobalConst.SHENSHENGZHIGUANG, cob))
        {
            shenShengZhiGuangEffect(cob, destroyRuneByIndex, rune);
        }

        if (SpecialEffectMgr.Instance.IsInStatus(rune, GlobalConst.SHUANGDAOZHAN, cob))
        {
            shuangDaoZhan(cob, destroyRuneByIndex, rune);
        }
    }

    /// <summary>
    /// Copies the non-null runes into a pool, then draws up to 6 of them at random and marks each
    /// for destruction. Each pick is removed from the pool, so no rune is drawn twice. With only 4
    /// runes, all 4 are marked and the loop stops early. Nothing excludes the triggering rune from
    /// the pool.
    /// </summary>
    private void zhengFengEffect(BaseCombatRoom cob, Hashtable destroyRuneByIndex)
    {
        Rune[] roomRunes = cob.GetRuneList();
        List<Rune> runesTemp = new List<Rune>();

        for (int i = 0; i < roomRunes.Length; i ++)
        {
            if (roomRunes[i] == null)
            {
                continue;
            }

            runesTemp.Add(roomRunes[i]);
        }
        
        for (int j = 6; j > 0; j --)
        {
            if (runesTemp.Count == 0)
            {
                break;
            }

            // The result is used directly as an index, so it must fall below runesTemp.Count.
            int tIndex = cob.GetFRandom().Random(runesTemp.Count);
            Rune rune = runesTemp[tIndex];
            RuneMgr.Instance.AddRuneToDestroyList(cob, rune, destroyRuneByIndex);
            runesTemp.RemoveAt(tIndex);
        }
    }

    /// <summary>
    /// Uses the same sampling without repeats as zhengFengEffect, but takes up to 8 runes and sets
    /// each one's polar to the triggering rune's polar. A picked rune that already has that polar
    /// counts toward the 8 without changing, so fewer than 8 may really change.
    /// </summary>
    private void caiHongYuEffect(BaseCombatRoom cob, Rune rune)
    {
        Rune[] roomRunes = cob.GetRuneList();
        List<Rune> runesTemp = new List<Rune>();
        
        for (int i = 0; i < roomRunes.Length; i++)
        {
            if (roomRunes[i] == null)
            {
                continue;
            }
            
            runesTemp.Add(roomRunes[i]);
        }

        string SpacialEffectPolar = rune.polar;
        List<Rune> changeList = new List<Rune>();

        for (int j = 8; j > 0; j--)
        {
            if (runesTemp.Count == 0)
            {
                break;
            }

            int tIndex = cob.GetFRandom().Random(runesTemp.Count);
            Rune rune1 = runesTemp[tIndex];
            
            rune1.polar = SpacialEffectPolar;
            changeList.Add(rune1);

            runesTemp.RemoveAt(tIndex);
        }
    }

    /// <summary>
    /// Marks every non-null rune whose polar differs from the trigger's. Runes of the same polar,
    /// the trigger included, are left in place.
    /// </summary>
    private void xuanWoEffect(BaseCombatRoom cob, Hashtable destroyRuneByIndex, Rune rune)
    {
        Rune[] roomRunes = cob.GetRuneList();

        foreach (Rune r in roomRunes)
        {
            if (r == null || r.polar == rune.polar)
            {
                continue;
            }

            RuneMgr.Instance.AddRuneToDestroyList(cob, r, destroyRuneByIndex);
        }
    }

    /// <summary>
    /// Keeps the trigger's x from GetX and steps j from 0 to GetMaxRow()-1, building each index
    /// with BuildIndex(x, j). A result of -1 or an empty cell is skipped. The trigger's own cell
    /// lies on this line and is marked if it is occupied.
    /// </summary>
    private void huoYanChongFengEffect(BaseCombatRoom cob, Hashtable destroyRuneByIndex, Rune rune)
    {
        Rune[] roomRunes = cob.GetRuneList();
        int index = rune.pos;
        
        int x = RuneMgr.Instance.GetX(index);
        int maxRow = RuneMgr.Instance.GetMaxRow();

        for (int j = 0; j < maxRow; j ++)
        {
            int rIndex = RuneMgr.Instance.BuildIndex(x, j);
            if (rIndex == -1 || roomRunes[rIndex] == null)
            {
                continue;
            }
            
            RuneMgr.Instance.AddRuneToDestroyList(cob, roomRunes[rIndex], destroyRuneByIndex);
        }
    }

    /// <summary>
    /// Works like huoYanChongFengEffect but holds y fixed and steps j across GetMaxColumn(),
    /// building BuildIndex(j, y).
    /// </summary>
    private void shanDianQiuEffect(BaseCombatRoom cob, Hashtable destroyRuneByIndex, Rune rune)
    {
        Rune[] roomRunes = cob.GetRuneList();
        int index = rune.pos;
        
        int y = RuneMgr.Instance.GetY(index);
        int maxColumn = RuneMgr.Instance.GetMaxColumn();

        for (int j = 0; j < maxColumn; j++)
        {
            int rIndex = RuneMgr.Instance.BuildIndex(j, y);
            if (rIndex == -1 || roomRunes[rIndex] == null)
            {
                continue;
            }

            RuneMgr.Instance.AddRuneToDestroyList(cob, roomRunes[rIndex], destroyRuneByIndex);
        }
    }

    private void lianSuoFengBaoEffect(BaseCombatRoom cob, Hashtable destroyRuneByIndex, Rune rune)
    {
        xuanWoEffect(cob, destroyRuneByIndex, rune);
    }

    /// <summary>
    /// Marks the union of both lines through the trigger. Cells on both lines, such as the
    /// trigger's own, are passed to AddRuneToDestroyList twice, once per call.
    /// </summary>
    private void shenShengZhiGuangEffect(BaseCombatRoom cob, Hashtable destroyRuneByIndex, Rune rune)
    {
        huoYanChongFengEffect(cob, destroyRuneByIndex, rune);
        shanDianQiuEffect(cob, destroyRuneByIndex, rune);
    }

    /// <summary>
    /// Walks four rays out from the trigger's position (TOP, BOTTOM, TOPLEFT, BOTTOMRIGHT),
    /// resetting tempIndex to the start before each one. Every step moves first and checks
    /// afterwards, so the trigger's own cell is never marked. A ray ends when GetIndexByDir returns
    /// -1.
    /// </summary>
    private void shuangDaoZhan(BaseCombatRoom cob, Hashtable destroyRuneByIndex, Rune rune)
    {
        int index = rune.pos;

        Rune[] runeList = cob.GetRuneList();
        int tempIndex = index;
        while (true)
        {
            tempIndex = RuneMgr.Instance.GetIndexByDir(tempIndex, ALLDIR.TOP);
            if (tempIndex == -1)
            {
                break;
            }
            // tempIndex has already moved on, so continue skips the empty cell and the walk goes
            // on past it.
            if (runeList[tempIndex] == null)
            {
                continue;
            }
            RuneMgr.Instance.AddRuneToDestroyList(cob, runeList[tempIndex], destroyRuneByIndex);
        }

        tempIndex = index;
        while (true)
        {
            tempIndex = RuneMgr.Instance.GetIndexByDir(tempIndex, ALLDIR.BOTTOM);
            if (tempIndex == -1)
            {
                break;
            }
            if (runeList[tempIndex] == null)
            {
                continue;
            }
            RuneMgr.Instance.AddRuneToDestroyList(cob, runeList[tempIndex], destroyRuneByIndex);
        }

        tempIndex = index;
        while (true)
        {
            tempIndex = RuneMgr.Instance.GetIndexByDir(tempIndex, ALLDIR.TOPLEFT);
            if (tempIndex == -1)
            {
                break;
            }
            if (runeList[tempIndex] == null)
            {
                continue;
            }
            RuneMgr.Instance.AddRuneToDestroyList(cob, runeList[tempIndex], destroyRuneByIndex);
        }

        tempIndex = index;
        while (true)
        {
            tempIndex = RuneMgr.Instance.GetIndexByDir(tempIndex, ALLDIR.BOTTOMRIGHT);
            if (tempIndex == -1)
            {
                break;
            }
            if (runeList[tempIndex] == null)
            {
                continue;
            }
            RuneMgr.Instance.AddRuneToDestroyList(cob, runeList[tempIndex], destroyRuneByIndex);
        }
    }
}
