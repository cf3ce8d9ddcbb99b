/*
 * Draws a list of skill-effect buttons and, on a click, plays that effect between the local combat
 * player and its opponent through the SkillEffectMgr singleton. Awake builds the table of label
 * and callback pairs. DrawGUI lays out a margin-inset column with a side toggle and a scrolling
 * button list, and runs the matching callback when a button is clicked. Each callback first
 * resolves the local player through CombatRoomMgr and IdMgr, and returns without playing anything
 * if that fails. The Left Attack toggle decides, through attackId and hitId, which of the two ids
 * is the attacker and which is hit.
 */
using UnityEngine;
using U2D.Model.Feature.Common;

public class GMSkillShowDlg : GMDlg
{
    public GMSkillShowDlg()
    {
    }

    protected override void Awake()
    {
        // The base Awake runs first, then snc is filled here because DrawGUI reads snc.Length
        // without a null check.
        base.Awake();

        // The local player attacks by default.
        showLeft = true;
        // ShowAnger and ShowLife draw their random values from this generator.
        rand = new System.Random((int)System.DateTime.Now.Ticks);
        // Button order follows this array. A label is display text only; the callback in the same
        // entry decides what plays.
        snc = new SkillNameAndCall[]
        {
            new SkillNameAndCall("暗影突袭[anyingtuxi]", new SkillCallback(ShowAnyingtuxi)),
            new SkillNameAndCall("毒心[duxin]", new SkillCallback(ShowDuxin)),
            new SkillNameAndCall("飞火流星[feihuoliuxing]", new SkillCallback(ShowFeihuoliuxing)),
            new SkillNameAndCall("飞轮斩[feilunzhan]", new SkillCallback(ShowFeilunzhan)),
            new SkillNameAndCall("轰天雷[hongtianlei]", new SkillCallback(ShowHongtianlei)),
            new SkillNameAndCall("加血（一）[jiaxue1]", new SkillCallback(ShowJiaxue1)),
            new SkillNameAndCall("加血（二）[jiaxue2]", new SkillCallback(ShowJiaxue2)),
            new SkillNameAndCall("飓风[jufeng]", new SkillCallback(ShowJufeng)),
            new SkillNameAndCall("破坏棋盘（三）[pohuaiqipan3]", new SkillCallback(ShowPohuai3)),
            new SkillNameAndCall("破坏棋盘（二）[pohuaiqipan2]", new SkillCallback(ShowPohuai2)),
            new SkillNameAndCall("千刀万剐[qiandaowangua]", new SkillCallback(ShowQiandaowangua)),
            new SkillNameAndCall("铁骑[tieqi]", new SkillCallback(ShowTieqi)),
            new SkillNameAndCall("星陨[xingyun]", new SkillCallback(ShowXingyun)),
            new SkillNameAndCall("腰斩[yaozhan]", new SkillCallback(ShowYaozhan)),
            new SkillNameAndCall("阵杀[zhensha]", new SkillCallback(ShowZhensha)),
            new SkillNameAndCall("狂暴[kuangbao]", new SkillCallback(ShowKuangbao)),
            new SkillNameAndCall("烈焰枪[lieyanqiang]", new SkillCallback(ShowLieyanqiang)),
            new SkillNameAndCall("水幕天华[shuimutianhua]", new SkillCallback(ShowShuimutianhua)),
            new SkillNameAndCall("拖刀计[tudaoji]", new SkillCallback(ShowTuodaoji)),
            new SkillNameAndCall("辅助一[fuzhu1]", new SkillCallback(ShowFuzhu1)),
            new SkillNameAndCall("怒气[nuqi]", new SkillCallback(ShowAnger)),
            new SkillNameAndCall("生命[shengming]", new SkillCallback(ShowLife)),
            new SkillNameAndCall("回合[huihe]", new SkillCallback(ShowRound)),
            new SkillNameAndCall("Test", new SkillCallback(ShowTest)),
        };
    }

    /// <summary>
    /// If no style is assigned, DrawGUI creates one on its first run by copying the current skin's
    /// button style.
    /// </summary>
    public GUIStyle style;
    private SkillNameAndCall[] snc;
    private bool showLeft;
    private System.Random rand;
    /// <summary>
    /// These margins are percentages of the screen size, not pixels.
    /// </summary>
    public float leftMargin = 1f;
    public float topMargin = 1f;
    public float rightMargin = 1f;
    public float bottomMargin = 1f;
    /// <summary>
    /// Kept across frames so the list keeps its scroll offset between redraws.
    /// </summary>
    private Vector2 outputScrollPosition = Vector2.zero;
  
    protected override void DrawGUI()
    {
        base.DrawGUI();

        if (null == style)
        {
            style = new GUIStyle(GUI.skin.button);
        }

        // Turns the percentages into pixels. On a 1000 by 500 screen with every margin at 1, the
        // area starts at (10, 5) and is 980 wide and 490 high.
        Rect regin = new Rect(
            Screen.width * (leftMargin / 100f),
            Screen.height * (topMargin / 100f),
            Screen.width * (1 - (leftMargin + rightMargin) / 100f),
            Screen.height * (1 - (topMargin + bottomMargin) / 100f)
        );

        GUILayout.BeginArea(regin);

        // The column is 240 pixels wide and fills the area's height. Each Begin call here is
        // closed by an End call below, in reverse order.
        GUILayout.BeginVertical(GUILayout.Width(240), GUILayout.Height(regin.height));

        GUILayout.FlexibleSpace();

        // Read back every frame, so flipping the toggle swaps attackId and hitId for the next
        // click.
        showLeft = GUILayout.Toggle(showLeft, "Left Attack");

        GUILayout.Box("技能列表");

        outputScrollPosition = GUILayout.BeginScrollView(outputScrollPosition);
        for(int i = 0; i < snc.Length; i++)
        {
            if(GUILayout.Button(snc[i].name, GUILayout.Height(40)))
            {
                // An entry with a null callback still draws a button, but clicking it does
                // nothing.
                if (null != snc[i].sc)
                {
                    snc[i].sc();

                    // Marks the click as consumed once the effect has started, so later GUI code
                    // in this pass ignores it.
                    Event.current.Use();
                }
            }
        }

        GUILayout.EndScrollView();

        GUILayout.EndVertical();

        GUILayout.EndArea();
    }

    /// <summary>
    /// With the toggle on, the player's Id attacks and OpponentId is hit; with it off, the two
    /// swap. Both properties call GetPlayer again and dereference the result, so they are read only
    /// after a null check on the player.
    /// </summary>
    int attackId { get { if (showLeft) { return GetPlayer().Id; } else { return GetPlayer().OpponentId; } } }
    int hitId { get { if (showLeft) { return GetPlayer().OpponentId; } else { return GetPlayer().Id; } } }

// 玩家
    SgmrzCombatCharacter GetPlayer()
    {
        // Works in two steps: CombatRoomMgr gives the local id, and IdMgr maps that id to an
        // object. The object is then walked up to its SgmrzCombatCharacter parent.
        int playerId = U2D.DesignPattern.Singleton<CombatRoomMgr>.Instance.GetMyCombatPlayerId();

        PId player = (PId)U2D.DesignPattern.Singleton<U2D.Mgrs.IdMgr>.Instance.GetObjectById(playerId);
        if (null == player)
        {
            return null;
        }

        SgmrzCombatCharacter sgmrzPlayer = player.GetParents<SgmrzCombatCharacter>();

        return sgmrzPlayer;
    }

    // 获得将
    SgmrzCombatGeneral GetGeneral()
    {
        // Returns the player's first combat general. Returns null if there is no player or the
        // general list is null or empty.
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return null; 
        } 

        System.Collections.Generic.List<SgmrzCombatGeneral> generalList = player.GetAllCombatGeneral();

        if (null == generalList || generalList.Count <= 0)
        {
            return null;
        } 

        return generalList[0];
    }

    // 随机一个符咒
    Rune GetRune()
    {
        // RuneMgr returns one position index into the room's rune list, and the rune at that index
        // is returned, which may itself be null. Also returns null if there is no player or its
        // Parent is null.
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        {
            return null;
        } 

        BaseCombatRoom game = (BaseCombatRoom)player.Parent;
        if (null == game)
        {
            return null;
        } 

        int[] posIds = U2D.DesignPattern.Singleton<RuneMgr>.Instance.getRandomRunes(game, 1);

        Rune[] runes = game.GetRuneList();
        Rune rune = runes[posIds[0]];

        return rune;
    }

    // 随机不同系的符咒N
    System.Collections.Generic.List<Rune> GetRuneList(int num)
    {
        // Returns an empty list, never null, on a missing player or room, so callers can call
        // ToArray directly.
        System.Collections.Generic.List<Rune> result = new System.Collections.Generic.List<Rune>();

        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        {
            return result;
        }

        BaseCombatRoom game = (BaseCombatRoom)player.Parent;
        if (null == game)
        {
            return result;
        }

        // The loop below drops null slots, runes whose runeType is not "addpolar", and "universal"
        // runes. So five requested positions with two universal runes among them yield three
        // runes, and the result can also be empty.
        int[] posIds = U2D.DesignPattern.Singleton<RuneMgr>.Instance.getRandomRunes(game, num);

        Rune[] runes = game.GetRuneList();

        for (int i = 0; i < posIds.Length; ++i)
        {
            Rune rune = runes[posIds[i]];
            if (null == rune) { continue; }
            if (rune.runeType != "addpolar") { continue; }
            if (rune.polar == "universal") { continue; }
            
            result.Add(rune);
        }

        return result;
    }

    // 暗影突袭[anyingtuxi]
    private void ShowAnyingtuxi()
    {
        // Like most callbacks, this checks the player and then plays its named effect from
        // attackId toward hitId with the MP_OPP_POS constant.
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OPP_POS, "anyingtuxi");
    }
    // 毒心[duxin]
    private void ShowDuxin()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OPP_POS, "duxin");
    }
    // 飞火流星[feihuoliuxing]
    private void ShowFeihuoliuxing()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OPP_POS, "feihuoliuxing");
    }
    // 飞轮斩[feilunzhan]
    private void ShowFeilunzhan()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OPP_POS, "feilunzhan");
    }
    // 轰天雷[hongtianlei]
    private void ShowHongtianlei()
    {
        // Passes up to five filtered runes instead of a position constant.
        System.Collections.Generic.List<Rune> runeList = GetRuneList(5);
          SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, runeList.ToArray(), "hongtianlei");
    }
    // 加血（一）[jiaxue1]
    private void ShowJiaxue1()
    {
        // Jiaxue1, jiaxue2 and jufeng pass MP_OUR_POS instead of MP_OPP_POS.
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OUR_POS, "jiaxue1");
    }
    // 加血（二）[jiaxue2]
    private void ShowJiaxue2()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OUR_POS, "jiaxue2");
    }
    // 飓风[jufeng]
    private void ShowJufeng()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OUR_POS, "jufeng");
    }
    // 破坏棋盘（三）[pohuaiqipan3]
    private void ShowPohuai3()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // Passes one random rune with MP_RUNE_ROW; ShowPohuai2 makes the same call with
        // MP_RUNE_COL.
        Rune rune = GetRune();
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, rune, GlobalConst.MP_RUNE_ROW, "pohuaiqipan3");
    }
    // 破坏棋盘（二）[pohuaiqipan2]
    private void ShowPohuai2()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }

        Rune rune = GetRune();

        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, rune, GlobalConst.MP_RUNE_COL, "pohuaiqipan2");
    }
    // 千刀万剐[qiandaowangua]
    private void ShowQiandaowangua()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OPP_POS, "qiandaowangua");
    }
    // 铁骑[tieqi]
    private void ShowTieqi()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OPP_POS, "tieqi");
    }
    // 星陨[xingyun]
    private void ShowXingyun()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // Stops if no rune was found. Otherwise it wraps the rune in a one-element array for the
        // array form of PlaySkillEffect.
        Rune rune = GetRune();
        if (null == rune) 
        { 
            return;
        } 
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, new Rune[1]{rune}, "xingyun");
    }
    // 腰斩[yaozhan]
    private void ShowYaozhan()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OPP_POS, "yaozhan");
    }
    /// <summary>
    /// Checks the player, then plays zhensha from attackId toward hitId with MP_OPP_POS.
    /// </summary>
    private void ShowZhensha()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OPP_POS, "zhensha");
    }
    // 狂暴
    private void ShowKuangbao()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OPP_POS, "kuangbao");
    }
    // 烈焰枪
    private void ShowLieyanqiang()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OPP_POS, "lieyanqiang");
    }
    /// <summary>
    /// Uses PlaySkillEffectAlwayShow, which takes attackId twice before hitId.
    /// </summary>
    private void ShowShuimutianhua() {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffectAlwayShow(attackId, attackId, hitId, GlobalConst.MP_OPP_POS, "shuimutianhua");
    }
    // 拖刀计
    private void ShowTuodaoji()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(attackId, hitId, GlobalConst.MP_OPP_POS, "tuodaoji");
    }
    // 辅助1
    private void ShowFuzhu1()
    {
        // Passes attackId twice, like the AlwayShow call, and adds "FightDlg" as the last argument
        // to PlaySkillEffectAtUI.
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        { 
            return; 
        }
        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffectAtUI(attackId, attackId, hitId, GlobalConst.MP_OPP_POS, "fuzhu1", "FightDlg");
    }

    // 怒气
    void ShowAnger()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        {
            return;
        }

        // Each click picks one of these five names at random, and a number from -99 to 98, because
        // Random.Next excludes its upper bound.
        string[] polars = new string[] {"Metal", "Wood", "Water", "Fire", "Earth"};

        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlayAngerNumber(attackId, attackId, hitId,
                                                                                GlobalConst.MP_OPP_POS,
                                                                                polars[rand.Next(polars.Length)],
                                                                                rand.Next(-99, 99));
    }

    // 生命值
    void ShowLife()
    {
        // Shows a random number from -99 to 98, in the same way as ShowAnger.
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        {
            return;
        }

        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlayLifeNumber(attackId, attackId, hitId,
                                                                                    GlobalConst.MP_OPP_POS,
                                                                                    rand.Next(-99, 99));
    }

    /// <summary>
    /// A countdown kept across clicks of the round button.
    /// </summary>
    int round = 10;
    // 回合
    void ShowRound()
    {
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        {
            return;
        }

        // 播放特效
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().ShowRound(attackId, hitId, GlobalConst.MP_OPP_POS, round);

        // The value is shown before the decrement, so clicks show 10, 9 and so on down to 0. The
        // click that shows 0 drops round to -1, which resets it to 10: a cycle of 11 values.
        if (--round < 0)
        {
            round = 10;
        }
    }

    // Test
    private void ShowTest()
    {
        // Ignores the toggle and always uses the player's Id as attacker and OpponentId as target.
        // It plays feihuoliuxing and calls PlaySound on the value PlaySkillEffect returns. It then
        // shows a fixed Water anger number of -7 through a shorter PlayAngerNumber overload.
        SgmrzCombatCharacter player = GetPlayer();
        if (null == player)
        {
            return;
        }

        // 播放流火
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffect(player.Id, player.OpponentId, GlobalConst.MP_OPP_POS, "feihuoliuxing").PlaySound(-1, "attack2");
        // 播放特效数值显示
        U2D.DesignPattern.Singleton<SkillEffectMgr>.Instance.Action().PlayAngerNumber(player.Id, player.OpponentId, GlobalConst.MP_OPP_POS, "Water", -7);
    }

    /// <summary>
    /// Pairs a button label with the callback that runs when the button is clicked.
    /// </summary>
    struct SkillNameAndCall
    {
        public string name;

        public SkillCallback sc;

        public SkillNameAndCall(string name, SkillCallback sc)
        {
            this.name = name;
            this.sc = sc;
        }
    }

    /// <summary>
    /// Takes no parameters so every callback fits one table; each callback reads its ids from
    /// attackId and hitId.
    /// </summary>
    delegate void SkillCallback();
}
