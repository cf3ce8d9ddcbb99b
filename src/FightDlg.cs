/*
 * Runs the battle screen for a fight between one hero and one monster. It builds the screen's
 * controls, places both fighters as sprites, and keeps their life bars, polar counters and five
 * general skill slots per side current. It also plays the hit, damage and heal feedback. Most
 * public methods take a Hashtable of named values; the paired ones such as AddAnger/AfterAddAnger,
 * DealWithRecover/AfterRecover and RefreshArm/AfterRefreshArm queue an ActionChangeData on a fresh
 * ParSequence, so the After method runs inside that sequence instead of being called directly.
 * PlayerIdInfo must set heroId and monsterId before SetPlayerInitInfo, the attack methods or the
 * player lookups, because all of these route by comparing ids against those two fields. Attacks of
 * damageType 1 are parked per combo index until WakeAttackAni runs them, and Cleanup releases the
 * atlases, effects and timer that Create and the loaders set up.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;
using U2D.DesignPattern;
using U2D.Mgrs.Log;
using U2D.Mgrs;
using U2D.LoadRes;
using U2D.ViewModel.ViewMgrs;
using U2D.Util;

public class FightDlg : Dialog
{
    /// <summary>
    /// Holds the same text as the owner string passed literally to DynamicAtlasMgr.ApplyFor and
    /// Back throughout this class.
    /// </summary>
    public const string Name = "FightDlg";

    /// <summary>
    /// 本对话框的控件消息号
    /// </summary>
    public class CMD
    {
        /// <summary>
        /// Public aliases for UICtlMsg numbers, so callers can address this dialog's messages by
        /// these names.
        /// </summary>
        public const int SetVisible = UICtlMsg.CM_SET_VISIBLED;
        public const int DO_SOME_THING = UICtlMsg.CM_CALL_METHOD;
        /// <summary>
        /// IS_ANI_OVER is the message answered by OnGetDelayAttackEnd, which reports whether every
        /// parked or running combo hit has finished.
        /// </summary>
        public const int IS_ANI_OVER = UICtlMsg.FD_GET_DELAY_ATTACK_END;
        /// <summary>
        /// FLEE is the combat-result message handled by OnSetCombatResult, not the click on the
        /// Exit button, which goes to OnFleeBtn.
        /// </summary>
        public const int FLEE = UICtlMsg.FD_SET_COMBAT_RESULT;
    }

    /// <summary>
    /// The two battle sprites are null until SetHeroInfo and SetMonsterInfo run, and null again
    /// after CleanPlayerInfo. The damage, recover, click and result handlers dereference them, so
    /// both fighters must be set before those handlers fire.
    /// </summary>
    private ShowHero hero;
    private ShowMonster monster;

    /// <summary>
    /// 玩家的id
    /// </summary>
    private int heroId;

    /// <summary>
    /// 电脑的Id
    /// </summary>
    private int monsterId;

    /// <summary>
    /// 对象池对象
    /// </summary>
    private GameObject fightObjects;

    #region 图集

    /// <summary>
    /// These are the names of the dynamic atlases applied for under owner FightDlg in SetHeroInfo
    /// and SetMonsterInfo. CleanPlayerInfo hands both back and resets them to empty, and that empty
    /// value is what makes ShowHeroImg and SetMonsterImg stop early when they run late.
    /// </summary>
    private string heroAtlasName;
    private string monsterAtlasName;
    /// <summary>
    /// monsterIcon is the sprite name inside the monster atlas, chosen in SetMonsterInfo and read
    /// by SetMonsterImg.
    /// </summary>
    private string monsterIcon;
    /// <summary>
    /// Holds the effect animation names already registered for loading. LoadSkillMagic dedupes
    /// against it, and CleanMagic destroys each animation and then sets the list to null, so Create
    /// must run again before the next LoadSkillRes.
    /// </summary>
    private List<string> magics;
    /// <summary>
    /// The portrait atlas object that AddGeneral sets on every occupied skill slot and reads sprite
    /// sizes from.
    /// </summary>
    private GameObject imgs;
    /// <summary>
    /// Lists the general icon atlases applied for in LoadGeneralAtlas; Cleanup hands each one back
    /// and empties the list.
    /// </summary>
    private List<string> generalAtlas;

    #endregion

    #region 委托和代理
    /// <summary>
    /// Registers the four handlers: the combat result, the show-player lookup, the delayed-attack
    /// poll, and the click on the control named Exit.
    /// </summary>
    public FightDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.FD_SET_COMBAT_RESULT, null, OnSetCombatResult);
        AddMsg(UICtlMsg.FD_GET_SHOWPLAYER, null, OnGetShowPlayer);
        AddMsg(UICtlMsg.FD_GET_DELAY_ATTACK_END, null, OnGetDelayAttackEnd);
        AddMsg(UICtlMsg.BN_CLICKED, "Exit", OnFleeBtn);
    }
    #endregion

    #region 重写游戏对象基本方法



    /// <summary>
    /// Builds the screen once; when the base Create fails it returns false before touching pools,
    /// skill slots or fields, so none of the setup below exists in that case.
    /// </summary>
    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }
        
        // fightObjects is the parent object that SetHeroInfo and SetMonsterInfo attach the battle
        // sprites to.
        this.fightObjects = ProjectObjectMgr.Instance.Take("-FightObjects");

        //创建对象池
        this.CreateObjectPools();

        // The low-life warning sprite gets a five-frames-per-second animation with prefix lifeless
        // and starts hidden; ShowLifeLessSprite later toggles it.
        var lessLife = GetCmdTarget("LifeLessSprite");
        UISpriteAnimation temp = lessLife.AddComponent<UISpriteAnimation>();
        temp.namePrefix = "lifeless";
        temp.framesPerSecond = 5;
        lessLife.Visibled = false;
        
        imgs = ProjectObjectMgr.Instance.Take("PortraitAtlas");

        // Prepares slots 1 to 5 on each side, giving controls heroSkill1..heroSkill5 and
        // monsterSkill1..monsterSkill5.
        for (int i = 1; i <= 5; i++)
        {
            CmdTarget obj1 = this.GetCmdTarget("heroSkill" + i);
            // Instantiates the HeroSkill template under the slot and names it 0. That name is the
            // middle segment of every path such as heroSkill3/0/TipSprite used by AddGeneral,
            // SetSkillInfo, RefreshSkillEach and AddSkillBtnEvent.
            CmdTarget child1 = base.CreateCmdTarget("HeroSkill", obj1);
            child1.name = "0";
            CmdTarget skillBtn1 = this.GetCmdTarget(string.Format("heroSkill{0}/0/HeroSkillBtn", i));
            // Renames the inner button to the slot name, for example heroSkill3, so the button
            // carries its slot's name.
            skillBtn1.name = "heroSkill" + i;
            child1.Visibled = true;
            // The template child stays visible while the slot holder is hidden, so SetSkillInfo
            // and AddGeneral only need to show the holder to reveal the whole slot.
            obj1.Visibled = false;

            CmdTarget obj2 = this.GetCmdTarget("monsterSkill" + i);
            CmdTarget child2 = base.CreateCmdTarget("MonsterSkill", obj2);
            child2.name = "0";
            CmdTarget skillBtn2 = this.GetCmdTarget(string.Format("monsterSkill{0}/0/MonsterSkillBtn", i));
            skillBtn2.name = "monsterSkill" + i;

            // Mirrors the monster side's portrait frame when it exists, so the two rows face each
            // other.
            Sprite orgBackImg = GetCmdTarget<Sprite>(string.Format("monsterSkill{0}/0/0 ( Sprite )", i));
            if (null != orgBackImg)
            {
                orgBackImg.flipHorizontal = true;
            }

            child2.Visibled = true;
            obj2.Visibled = false;
        }

        // Reallocated on every Create; CleanMagic leaves magics null, and LoadSkillMagic needs a
        // live list.
        this.magics = new List<string>();
        this.generalAtlas = new List<string>();

        // Hides the controls named HeroSkill and MonsterSkill, and hides the Exit button; the
        // trailing 0 is passed through to SendMsg as is.
        this.SendMsg("HeroSkill", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("MonsterSkill", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Exit", UICtlMsg.CM_SET_VISIBLED, false, 0);

        //变量初使化
        this.heroAtlasName = string.Empty;
        this.monsterAtlasName = string.Empty;
        this.monsterIcon = string.Empty;


        // Ten element sprites, five per side, share the FightAtlas. Each starts hidden with a
        // UISpriteAnimationEx whose prefix is the element plus 0, and PlayMoveAni later plays it
        // once.
        UIAtlas fightAtlas = ProjectObjectMgr.Instance.Take("FightAtlas").GetComponent<UIAtlas>();

        SendMsg("HeroMetalSprite ( Sprite )", UICtlMsg.STM_SET_UIATLAS, fightAtlas);
        SendMsg("HeroMetalSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        CreateAnimation("HeroMetalSprite ( Sprite )", "Metal");

        SendMsg("HeroWoodSprite ( Sprite )", UICtlMsg.STM_SET_UIATLAS, fightAtlas);
        SendMsg("HeroWoodSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        CreateAnimation("HeroWoodSprite ( Sprite )", "Wood");

        SendMsg("HeroWaterSprite ( Sprite )", UICtlMsg.STM_SET_UIATLAS, fightAtlas);
        SendMsg("HeroWaterSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        CreateAnimation("HeroWaterSprite ( Sprite )", "Water");

        SendMsg("HeroFireSprite ( Sprite )", UICtlMsg.STM_SET_UIATLAS, fightAtlas);
        SendMsg("HeroFireSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        CreateAnimation("HeroFireSprite ( Sprite )", "Fire");

        SendMsg("HeroEarthSprite ( Sprite )", UICtlMsg.STM_SET_UIATLAS, fightAtlas);
        SendMsg("HeroEarthSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        CreateAnimation("HeroEarthSprite ( Sprite )", "Earth");

        SendMsg("monsterMetalSprite ( Sprite )", UICtlMsg.STM_SET_UIATLAS, fightAtlas);
        SendMsg("monsterMetalSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        CreateAnimation("monsterMetalSprite ( Sprite )", "Metal");

        SendMsg("monsterWoodSprite ( Sprite )", UICtlMsg.STM_SET_UIATLAS, fightAtlas);
        SendMsg("monsterWoodSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        CreateAnimation("monsterWoodSprite ( Sprite )", "Wood");

        SendMsg("monsterWaterSprite ( Sprite )", UICtlMsg.STM_SET_UIATLAS, fightAtlas);
        SendMsg("monsterWaterSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        CreateAnimation("monsterWaterSprite ( Sprite )", "Water");

        SendMsg("monsterFireSprite ( Sprite )", UICtlMsg.STM_SET_UIATLAS, fightAtlas);
        SendMsg("monsterFireSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        CreateAnimation("monsterFireSprite ( Sprite )", "Fire");

        SendMsg("monsterEarthSprite ( Sprite )", UICtlMsg.STM_SET_UIATLAS, fightAtlas);
        SendMsg("monsterEarthSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        CreateAnimation("monsterEarthSprite ( Sprite )", "Earth");

        // The cover flashes and the attack markers start hidden; ShowHeroCoverSprite,
        // ShowMonsterCorverSprite and ShowAttackFlag reveal them.
        SendMsg("HeroCoverSprite", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("MonsterCoverSprite", UICtlMsg.CM_SET_VISIBLED, false);

        SendMsg("HeroAttack ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("MonsterAttack ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);


        return true;
    }

    /// <summary>
    /// Tears down in a set order. Parked attacks go first, then the sprites and their atlases, the
    /// related dialogs, the effects, the general atlases and the warning timer, and the base
    /// cleanup comes last.
    /// </summary>
    public override void Cleanup(U2D.ViewModel.Dlgs.Ctrls.Context.CtlContext ctx)
    {
        // Dropping parked closures and pending combo indexes first means no stale attack can be
        // woken later, and OnGetDelayAttackEnd reports true on an empty list.
        delayShowAttackAniDict.Clear();
        delayAttackList.Clear();

        //擦除人物信息
        this.CleanPlayerInfo();

        // Closes the player-info and system-message dialogs that this screen may have opened.
        this.CloseRelativeDlgs();

        // CleanMagic leaves magics null, which is why Create reallocates it.
        this.CleanMagic();
        this.SendMsg("Exit", UICtlMsg.CM_SET_VISIBLED, false, 0);
        
        // Each general atlas is handed back once under owner FightDlg before the list is emptied.
        if (null != generalAtlas)
        {
            foreach (string atlasName in generalAtlas)
            {
                DynamicAtlasMgr.Instance.Back(atlasName, "FightDlg");
            }
            generalAtlas.Clear();
        }

        // -1 marks that no warning timer is running; resetting it here lets
        // CreateShowLifeLessSpriteTimer start fresh next time.
        if (this.showLessLifeSpriteTimerId != -1)
        {
            TimerUtil.DeleteTimer(this.showLessLifeSpriteTimerId);
            this.showLessLifeSpriteTimerId = -1;
        }

        base.Cleanup(ctx);
    }

    /// <summary>
    /// Reuses an existing UISpriteAnimationEx if the sprite already has one, so repeated calls do
    /// not stack components. The prefix becomes polar plus 0, for example Fire0.
    /// </summary>
    private void CreateAnimation(string name, string polar)
    {
        var obj = GetCmdTarget(name);

        var animationEx = obj.GetComponent<UISpriteAnimationEx>();
        if (null == animationEx)
        {
            animationEx = obj.AddComponent<UISpriteAnimationEx>();
        }
        animationEx.namePrefix = polar + "0";
    }

    /// <summary>
    /// Destroys each fighter's sprite collection data, built in ShowHeroImg or SetMonsterImg,
    /// before destroying the sprite. It then returns both atlases and clears the names and the
    /// icon.
    /// </summary>
    private void CleanPlayerInfo()
    {
        if (null != hero)
        {
            if (null != hero.Collection)
            {
                tk2dxNS.tk2dx.DestroySpriteCollectionData(hero.Collection);
            }

            if (null != hero.Collection)
            {
                hero.Collection = null;
            }
            hero.Destroy();
        }
        hero = null;
        if (null != monster)
        {
            if (null != monster.Collection)
            {
                tk2dxNS.tk2dx.DestroySpriteCollectionData(monster.Collection);
            }

            if (null != monster.Collection)
            {
                monster.Collection = null;
            }
            monster.Destroy();
        }
        monster = null;

        // Back is called with whatever name is stored, including the empty default when no fighter
        // image was ever requested.
        DynamicAtlasMgr.Instance.Back(this.heroAtlasName, "FightDlg");
        this.heroAtlasName = string.Empty;

        DynamicAtlasMgr.Instance.Back(this.monsterAtlasName, "FightDlg");
        this.monsterAtlasName = string.Empty;
        this.monsterIcon = string.Empty;
    }

    /// <summary>
    /// The trailing zeros are passed to DlgMgr.SendMsg as is.
    /// </summary>
    private void CloseRelativeDlgs()
    {
        DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_CLOSE, 0, 0);
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CLOSE, 0, 0);
    }
    /// <summary>
    /// Prepares the Hero and Monster sprite pools that tk2dx.CreateSprite draws from in SetHeroInfo
    /// and SetMonsterInfo; the two 2 arguments are passed as given.
    /// </summary>
    private void CreateObjectPools()
    {
        tk2dxNS.tk2dx.PreFabricate<ShowHero>("Hero", 2, 2);
        tk2dxNS.tk2dx.PreFabricate<ShowMonster>("Monster", 2, 2);
    }

    #endregion

    #region 伤害值表现

    /// <summary>
    /// Queues the floating number and the life-bar tween for one target on the given sequence, both
    /// under the target's id. Positive damage shows with a minus sign: 30 becomes -30, while 0
    /// becomes +0.
    /// </summary>
    private void CreateDamageLifeSprite(ParSequence seq, int id, int damage)
    {
        //伤害值和加血值一起显示
        string showValue = damage > 0 ?
            string.Format("-{0}", damage) : string.Format("+{0}", damage);
        Vector2 pos = Vector2.zero;
        // Any id other than heroId is treated as the monster; the text sits 40 units left of the
        // sprite, so a hero placed at (61, 690) shows it at (21, 690).
        if (id == heroId)
        {
            pos = hero.position - new Vector2(40, 0);
        }
        else
        {
            pos = monster.position - new Vector2(40, 0);
        }
        seq.Add(id, new ComboSprite(showValue, pos,
                    "00116","Life", new Vector2(31.5f, 46.5f), "ComboShow", false));
        seq.Add(id, new TweenLifeAction(id, damage));
    }



    #endregion


    /// <summary>
    /// 怒气增加之后的表现
    /// </summary>
    /// <param name="table"></param>
    public void AfterAddAnger(Hashtable table)
    {
        // Applies a polar change to the player found by id. Every delta is merged with a floor of
        // zero: Fire 3 plus -5 stores 0, and a key the player lacks with delta -2 is added as 0.
        int id = (int)table["id"];
        Dictionary<string, int> dict = table["polarList"] as Dictionary<string, int>;
        bool needRefresh = (bool)table["RefreshDlg"];
        // Assumes the id resolves to a ShowPlayer, because PolarValue is read without a null
        // check.
        ShowPlayer player = CustomCharacter.GetCustomCharacter(id) as ShowPlayer;
        Dictionary<string, int> playerDict = player.PolarValue;
        foreach (string key in dict.Keys)
        {
            if (!playerDict.ContainsKey(key))
            {
                playerDict.Add(key, Mathf.Max(0,dict[key]));
            }
            else
            {
                playerDict[key] = Mathf.Max(0, playerDict[key] + dict[key]);
            }
        }
        // Only refreshes the counters when the caller asked for it through RefreshDlg; the stored
        // values change either way.
        if (needRefresh)
        {
            UpdateTotalPolar(player.gameType, player.PolarValue);
        }
    }
    /// <summary>
    /// 增加怒气的表现
    /// </summary>
    /// <param name="para"></param>
    public void AddAnger(Hashtable para)
    {
        // Packs id, polar deltas and the refresh flag under the keys AfterAddAnger reads, then
        // queues it on a new sequence under the player's id.
        int id = (int)para["id"];
        Dictionary<string, int> info = para["info"] as Dictionary<string, int>;
        bool needRefresh = (bool)para["RefreshDlg"];
        ParSequence seq = SeqMgr.Instance.StartNewParSeq();
        Hashtable table = new Hashtable();
        table["id"] = id;
        table["polarList"] = info;
        table["RefreshDlg"] = needRefresh;

        seq.Add(id, new ActionChangeData(AfterAddAnger, table));
    }

    /// <summary>
    /// Applies queued damage to the fighter whose gameId matches, clamps life at zero and redraws
    /// that bar. Damage of 0 or less is ignored, and 20 life hit for 35 ends at 0. The hero is
    /// checked first, and an unknown id is only logged.
    /// </summary>
    public void AfterAttackAni(System.Collections.Hashtable table)
    {
        int reId = (int)table["damageId"];
        int damage = (int)table["damage"];

        if (damage <= 0)
        {
            return;
        }
        if (hero.gameId == reId)
        {
            hero.curLife = hero.curLife - damage;
            if (hero.curLife < 0)
            {
                hero.curLife = 0;
            }
            ChangeBarValue("HeroLifePro/HeroLife", hero.curLife, hero.maxLife);
        }
        else if (monster.gameId == reId)
        {
            monster.curLife = monster.curLife - damage;
            if (monster.curLife < 0)
            {
                monster.curLife = 0;
            }
            ChangeBarValue("monsterLifePro/monsterLife", monster.curLife, monster.maxLife);
        }
        else
        {
            LogManager.Instance.Log("error : not exsit id");
        }
    }

    /// <summary>
    /// 伤害的普通攻击动作
    /// </summary>
    /// <param name="para"></param>
    private void ShowAttackAni(Hashtable para)
    {
        // Uses three sequences for every target: seq for the hit animation and cover flash,
        // seqDisplay for the damage text and life tween, and seqAfter for the life change itself.
        int id = (int)para["id"];
        Dictionary<int, int> info = para["info"] as Dictionary<int, int>;
        ParSequence seq = SeqMgr.Instance.StartNewParSeq();
        ParSequence seqDisplay = SeqMgr.Instance.StartNewParSeq();
        ParSequence seqAfter = SeqMgr.Instance.StartNewParSeq();
        //遍历所有受击者，显示信息
        int damage = 0;
        // Targets with damage 0 or less are skipped entirely. A target equal to the attacker gets
        // no hit animation, but still gets the damage text and the life change.
        foreach (int reId in info.Keys)
        {
            damage = info[reId];
            if (damage <= 0)
            {
                continue;
            }
            // The hero attacking someone else makes the monster play MonsterHit. The cover flash
            // is queued under key -1 instead of a player id.
            if (id == heroId && heroId != reId)
            {
                seq.Add(id, new ActionSprite(monster, "MonsterHit"));
                seq.Add(-1, new ActionChangeData(ShowMonsterCorverSprite, null));
            }
            else if (id == monsterId && monsterId != reId)
            {
                seq.Add(id, new ActionSprite(hero, "HeroHit"));
                seq.Add(-1, new ActionChangeData(ShowHeroCoverSprite, null));
            }

            Hashtable t = new Hashtable();
            t["damageId"] = reId;
            t["damage"] = damage;
            CreateDamageLifeSprite(seqDisplay, reId, damage);
            // AfterAttackAni receives a fresh table per target, so several targets in one attack
            // each carry their own damage.
            seqAfter.Add(id, new ActionChangeData(AfterAttackAni, t));
        }

    }

    /// <summary>
    /// Parked attack closures keyed by combo index; AttackAni fills the dictionary and
    /// WakeAttackAni runs and removes each entry.
    /// </summary>
    private Dictionary<int, DelayShowAttackAni> delayShowAttackAniDict = new Dictionary<int, DelayShowAttackAni>();
    /// <summary>
    /// Holds the combo indexes still parked or playing; OnGetDelayAttackEnd is true only when this
    /// list is empty. A duplicate index is stored twice, and each Remove drops one copy.
    /// </summary>
    private List<int> delayAttackList = new List<int>();//待攻击的列表
    /// <summary>
    /// Runs a parked damageType-1 attack at once, without a sequence. It plays the hit animation
    /// and cover flash on the opposite fighter, then a coroutine shows the damage and applies it
    /// after the animation ends.
    /// </summary>
    private void ShowAttackAniImmediately(Hashtable para)
    {
        //没有连击的，需要立即显示的。
        int id = (int)para["id"];
        bool started = false;
        Dictionary<int, int> info = para["info"] as Dictionary<int, int>;
        int damage = 0;
        foreach (int reId in info.Keys)
        {
            damage = info[reId];
            if (damage <= 0)
            {
                continue;
            }
            Hashtable t = new Hashtable();
            t["damageId"] = reId;
            t["damage"] = damage;
            // comboIndex is copied into each target's table so the coroutine's callback can clear
            // the right entry from delayAttackList.
            t["comboIndex"] = para["comboIndex"];
            if (id == heroId && heroId != reId)
            {
                monster.GetActionController().Run("MonsterHit");
                this.ShowMonsterCorverSprite(null);
                started = true;
                StartCoroutine(CoroutineChangeData(monster, "MonsterHit", t));
            }
            else if (id == monsterId && monsterId != reId)
            {
                hero.GetActionController().Run("HeroHit");
                ShowHeroCoverSprite(null);
                started = true;
                StartCoroutine(CoroutineChangeData(hero , "HeroHit",t));
            }
        }
        // When every target was skipped or was the attacker itself, nothing will clear the combo
        // index later, so it is removed here.
        if (!started)
        {
            delayAttackList.Remove((int)para["comboIndex"]);
        }
    }

    /// <summary>
    /// Polls every frame until the player has no action controller or the named action is no longer
    /// running. Only then does it show the damage text and start the life tween, whose completion
    /// callback applies the damage and releases the combo index.
    /// </summary>
    IEnumerator CoroutineChangeData(ShowPlayer player, string action, System.Collections.Hashtable table) 
    {
        while (true)
        {
            if (null == player.GetActionController() || false==player.GetActionController().IsRunning(action))
            {
                break;
            }
            yield return 0;
        }
        int damage = (int)table["damage"];
        int id = (int)table["damageId"];
        string showValue = damage > 0 ?
            string.Format("-{0}", damage) : string.Format("+{0}", damage);
        Vector2 pos = Vector2.zero;
        // Same placement rule as CreateDamageLifeSprite: any id other than heroId uses the
        // monster's position, 40 units to the left.
        if (id == heroId)
        {
            pos = hero.position - new Vector2(40, 0);
        }
        else
        {
            pos = monster.position - new Vector2(40, 0);
        }
        new ComboSprite(showValue, pos,
                    "00116", "Life", new Vector2(31.5f, 46.5f), "ComboShow", false).Running();
        // The life change and the removal from delayAttackList happen only when the tween calls
        // back. OnGetDelayAttackEnd therefore stays false until the bar animation is done.
        new TweenLifeAction(id, damage, () => {
            AfterAttackAni(table);
            int comboIndex = (int)table["comboIndex"];
            delayAttackList.Remove(comboIndex);
        }).Running();
    }
    /// <summary>
    /// Answers the delayed-attack poll; a null or empty pending list means every parked combo hit
    /// has finished.
    /// </summary>
    public CtlMsgObject OnGetDelayAttackEnd(object param, object paramEx)
    {
        if (null == delayAttackList || delayAttackList.Count == 0)
        {
            return CtlMsgObject.Create(true);
        }
        else
        {
            return CtlMsgObject.Create(false);
        }
    }
    /// <summary>
    /// Chooses between the sequenced path and the parked path. Only a table that has damageType
    /// equal to 1 is parked; it must then also carry comboIndex.
    /// </summary>
    public void AttackAni(System.Collections.Hashtable para)
    {
        if (para.ContainsKey("damageType"))
        {
            int damageType = (int)para["damageType"];
            int comboIndex = (int)para["comboIndex"];
            if (damageType==1)//直接跳过动画，只显示伤害
            {
                // The closure captures the whole para table. A second attack with the same
                // comboIndex replaces the stored closure but adds the index to the list again.
                DelayShowAttackAni dd = () => {
                    ShowAttackAniImmediately(para);
                };
                delayShowAttackAniDict[comboIndex] = dd;
                delayAttackList.Add(comboIndex);

                return;
            }
        }
        // Tables without damageType, or with any other value, play at once through the sequenced
        // ShowAttackAni.
        ShowAttackAni(para);
    }

    /// <summary>
    /// Flashes the hero's cover sprite. It fades from 1 to 0.5 and back over two 0.2 steps and is
    /// hidden when the second fade ends, while a 0.1 position tween moves it 76 units left of where
    /// it stands.
    /// </summary>
    public void ShowHeroCoverSprite(Hashtable table)
    {
        CmdTarget monsterCorverSprite = GetCmdTarget("HeroCoverSprite");
        monsterCorverSprite.Visibled = true;
        UITweenUtil.TweenUIAlpha(monsterCorverSprite, new TweenParam<float>(1, 0.5f,
           0.2f, (CmdTarget sender) => {
               UITweenUtil.TweenUIAlpha(monsterCorverSprite, new TweenParam<float>(0.5f, 1, 0.2f, (CmdTarget sender1) => {
                   monsterCorverSprite.Visibled = false;
               }));
           }));
        UITweenUtil.TweenUIPosition(monsterCorverSprite, new TweenParam<Vector2>(new Vector2(monsterCorverSprite.Pos.x, monsterCorverSprite.Pos.y), new Vector2(monsterCorverSprite.Pos.x - 76, monsterCorverSprite.Pos.y), 0.1f, 0));
    }

    /// <summary>
    /// Mirror of ShowHeroCoverSprite for the monster side, moving the cover 76 units right instead
    /// of left.
    /// </summary>
    public void ShowMonsterCorverSprite(Hashtable table)
    {
        CmdTarget monsterCorverSprite = GetCmdTarget("MonsterCoverSprite");
        monsterCorverSprite.Visibled = true;
        UITweenUtil.TweenUIAlpha(monsterCorverSprite, new TweenParam<float>(1, 0.5f,
           0.2f, (CmdTarget sender) => {
               UITweenUtil.TweenUIAlpha(monsterCorverSprite, new TweenParam<float>(0.5f, 1, 0.2f, (CmdTarget sender1) => {
                   monsterCorverSprite.Visibled = false;
               }));
           }));
        UITweenUtil.TweenUIPosition(monsterCorverSprite, new TweenParam<Vector2>(new Vector2(monsterCorverSprite.Pos.x, monsterCorverSprite.Pos.y), new Vector2(monsterCorverSprite.Pos.x + 76, monsterCorverSprite.Pos.y), 0.1f, 0));

    }
    
    /// <summary>
    /// 更改血条的值,通过名字和当前值，需要知道的一点，因为这个名字下面挂了血条的值
    /// </summary>
    /// <param name="name"></param>
    /// <param name="curValue"></param>
    public void ChangeBarValue(string name, int curValue)
    {
        // Fills in the maximum from the named side: the exact hero path uses hero.maxLife, and any
        // other name uses monster.maxLife.
        if ("HeroLifePro/HeroLife" == name)
        {
            ChangeBarValue(name, curValue, hero.maxLife);
        }
        else
        {
            ChangeBarValue(name, curValue, monster.maxLife);
        }
    }

    /// <summary>
    /// Sets the bar fill to cur/max and the label to cur/max text; 30 of 150 gives a fill of 0.2
    /// and the text 30/150. Any name other than the hero path drives monsterLifePro.
    /// </summary>
    public void ChangeBarValue(string name, int curValue, int maxValue)
    {
        if ("HeroLifePro/HeroLife" == name)
        {
            SendMsg("HeroLifePro", UICtlMsg.SLM_SET_VALUE, (float)curValue / (float)maxValue);
        }
        else
        {
            SendMsg("monsterLifePro", UICtlMsg.SLM_SET_VALUE, (float)curValue / (float)maxValue);
        }

        SendMsg(name, UICtlMsg.CM_SET_TEXT, curValue.ToString()+"/"+maxValue.ToString());

        // Only the hero gets the low-life warning. Life above 0 and at or below 20% of trueMaxLife
        // starts the blink timer, so with trueMaxLife 200 that means 1 to 40 life. Any other value
        // hides the sprite.
        if ("HeroLifePro/HeroLife" == name)
        {
            if (curValue <= hero.trueMaxLife * LIFE_LESS_WARNING && curValue > 0)
            {
                this.CreateShowLifeLessSpriteTimer();
            }
            else
            {
                GetCmdTarget("LifeLessSprite").Visibled = false;
            }
        }
    }

    /// <summary>
    /// Fraction of trueMaxLife at or below which the hero's warning blinks; the same threshold is
    /// checked again on every timer tick.
    /// </summary>
    float LIFE_LESS_WARNING = 0.2f;
    /// <summary>
    /// Screen positions passed to SetSpritePosition for the hero and monster sprites.
    /// </summary>
    private float _herox = 61f;
    private float _heroy = 690f;
    private float _monsterx = 845f;
    private float _monstery = 690f;
    /// <summary>
    /// Id of the running warning timer, or -1 when there is none.
    /// </summary>
    private long showLessLifeSpriteTimerId = -1;
    /// <summary>
    /// Deletes any running warning timer before setting a new one, so repeated low-life updates
    /// keep only one timer.
    /// </summary>
    private void CreateShowLifeLessSpriteTimer()
    {
        if (showLessLifeSpriteTimerId != -1)
        {
            TimerUtil.DeleteTimer(showLessLifeSpriteTimerId);
        }
        this.showLessLifeSpriteTimerId = TimerUtil.SetTimer(0, 5000, ShowLifeLessSprite, null);
    }
    /// <summary>
    /// Runs on each timer tick. While the fight is live and the hero is still low, it alternates
    /// the warning sprite on and off using showFlag; otherwise it hides the sprite.
    /// </summary>
    private void ShowLifeLessSprite(object state)
    {
        bool gameOver = false;
        // A missing room counts as game over, the same as a room in the EndGame state.
        BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
        if (room != null && !room.IsInState(CombatStateType.EndGame))
        {
            gameOver = false;
        }
        else
        {
            gameOver = true;
        }

        // Blinking needs all three conditions to hold. When hiding, showFlag is set back to true,
        // so the next qualifying tick shows the sprite again.
        if (showFlag && !gameOver && hero.curLife <= hero.trueMaxLife * LIFE_LESS_WARNING)
        {
            GetCmdTarget("LifeLessSprite").Visibled = true;
            showFlag = false;
        }
        else
        {
            GetCmdTarget("LifeLessSprite").Visibled = false;
            showFlag = true;
        }
    }
    bool showFlag = true;

    /// <summary>
    /// Queues a heal: the life tween gets -recover, the opposite sign to the damage paths, and
    /// AfterRecover later applies the amount.
    /// </summary>
    public void DealWithRecover(Hashtable table)
    {
        int reId = (int)table["recoverId"];
        int recover = (int)table["recover"];

        ParSequence seqDisplay = SeqMgr.Instance.StartNewParSeq();
        ParSequence seqAfter = SeqMgr.Instance.StartNewParSeq();

        seqDisplay.Add(reId, new TweenLifeAction(reId, -recover));
        seqAfter.Add(reId, new ActionChangeData(AfterRecover, table));
    }

    /// <summary>
    /// Adds the heal to the fighter whose gameId matches and caps it at maxLife; 90 plus 30 with
    /// max 100 ends at 100. A heal of 0 or less is ignored, and an unknown id is only logged.
    /// </summary>
    public void AfterRecover(System.Collections.Hashtable table)
    {
        int reId = (int)table["recoverId"];
        int recover = (int)table["recover"];

        if (recover <= 0)
        {
            return;
        }
        if (hero.gameId == reId)
        {
            hero.curLife = hero.curLife + recover;
            if (hero.curLife > hero.maxLife)
            {
                hero.curLife = hero.maxLife;
            }

            ChangeBarValue("HeroLifePro/HeroLife", hero.curLife, hero.maxLife);
        }
        else if (monster.gameId == reId)
        {
            monster.curLife = monster.curLife + recover;
            if (monster.curLife > monster.maxLife)
            {
                monster.curLife = monster.maxLife;
            }

            ChangeBarValue("monsterLifePro/monsterLife", monster.curLife, monster.maxLife);
        }
        else
        {
            LogManager.Instance.Log("error : not exsit id");
        }
    }

    /// <summary>
    /// Queues a max-life change; the table must carry damageId and maxLife, which
    /// AfterChangePlayerMaxLife reads.
    /// </summary>
    public void ChangePlayerMaxLife(Hashtable table)
    {
        int reId = (int)table["damageId"];

        ParSequence seqAfter = SeqMgr.Instance.StartNewParSeq();

        seqAfter.Add(reId, new ActionChangeData(AfterChangePlayerMaxLife, table));
    }

    /// <summary>
    /// Sets the new maximum and pulls current life down if needed, so a max of 80 with life 90
    /// leaves 80/80. A raised maximum leaves current life unchanged.
    /// </summary>
    public void AfterChangePlayerMaxLife(System.Collections.Hashtable table)
    {
        int reId = (int)table["damageId"];
        int maxLife = (int)table["maxLife"];
        if (hero.gameId == reId)
        {
            hero.maxLife = maxLife;
            hero.curLife = Math.Min(hero.curLife, hero.maxLife);
            ChangeBarValue("HeroLifePro/HeroLife", hero.curLife, hero.maxLife);
        }
        else if (monster.gameId == reId)
        {
            monster.maxLife = maxLife;
            monster.curLife = Math.Min(monster.curLife, monster.maxLife);
            ChangeBarValue("monsterLifePro/monsterLife", monster.curLife, monster.maxLife);
        }
        else
        {
            LogManager.Instance.Log("error : not exsit id");
        }
    }
    /// <summary>
    /// Queues damage text, the life tween and the life change for one target, copying damageId and
    /// damage into a fresh table for AfterAttackAni.
    /// </summary>
    public void DealWithDamage(Hashtable table)
    {
        int reId = (int)table["damageId"];

        ParSequence seqDisplay = SeqMgr.Instance.StartNewParSeq();
        ParSequence seqAfter = SeqMgr.Instance.StartNewParSeq();

        Hashtable t = new Hashtable();
        t["damageId"] = reId;
        t["damage"] = (int)table["damage"];

        CreateDamageLifeSprite(seqDisplay, reId, (int)t["damage"]);
        seqAfter.Add(reId, new ActionChangeData(AfterAttackAni, t));
    }
    /// <summary>
    /// Same as DealWithDamage, except AfterAttackAni receives the caller's table itself, so it must
    /// contain damageId and damage.
    /// </summary>
    public void DealWithOverTime(Hashtable table)
    {
        int reId = (int)table["damageId"];

        ParSequence seqDisplay = SeqMgr.Instance.StartNewParSeq();
        ParSequence seqAfter = SeqMgr.Instance.StartNewParSeq();

        Hashtable t = new Hashtable();
        t["damageId"] = reId;
        t["damage"] = (int)table["damage"];

        CreateDamageLifeSprite(seqDisplay, reId, (int)t["damage"]);
        seqAfter.Add(reId, new ActionChangeData(AfterAttackAni, table));
    }

    /// <summary>
    /// Ends the fight on screen: it lets SkillMgr finish, hides all ten skill slots, and calls the
    /// base Cleanup without a context.
    /// </summary>
    public void GameOver(Hashtable table)
    {

        SkillMgr.Instance.DoWhenEndGame();
        this.ClearAllDisplay();
        base.Cleanup();
    }

    /// <summary>
    /// Adds the score to the hero's current life. It then sets the bar fill to 0 and the label to
    /// the bare number, without a maximum. The id must resolve to a ShowHero.
    /// </summary>
    public void AfterAddScore(Hashtable table)
    {
        int id = int.Parse(table["id"].ToString());
        ShowHero player = CustomCharacter.GetCustomCharacter(id) as ShowHero;

        player.curLife = player.curLife + (int)table["score"];

        SendMsg("HeroLifePro", UICtlMsg.SLM_SET_VALUE, 0);
        SendMsg("HeroLifePro/HeroLife", UICtlMsg.CM_SET_TEXT, player.curLife.ToString());

    }
    /// <summary>
    /// Parses id through ToString, so both a boxed int and a numeric string are accepted; a
    /// non-numeric value throws.
    /// </summary>
    public void AddScore(Hashtable table)
    {
        ParSequence seqAfter = SeqMgr.Instance.StartNewParSeq();
        int id = int.Parse(table["id"].ToString());

        seqAfter.Add(id, new ActionChangeData(AfterAddScore, table));
    }

    public void RefreshArm(Hashtable table)
    {
        ParSequence seqAfter = SeqMgr.Instance.StartNewParSeq();
        int id = int.Parse(table["id"].ToString());

        seqAfter.Add(id, new ActionChangeData(AfterRefreshArm, table));
    }
    /// <summary>
    /// Replaces the hero's current life with the arm value and draws it against a fixed maximum of
    /// 200, so an arm of 50 shows a quarter bar labelled 50/200. The low-life check in
    /// ChangeBarValue applies as well.
    /// </summary>
    public void AfterRefreshArm(Hashtable table)
    {
        int id = int.Parse(table["id"].ToString());
        ShowHero player = CustomCharacter.GetCustomCharacter(id) as ShowHero;

        player.curLife = (int)table["arm"];

        ChangeBarValue("HeroLifePro/HeroLife", player.curLife, 200);
    }

    public void RefreshEnergy(Hashtable table)
    {
        ParSequence seqAfter = SeqMgr.Instance.StartNewParSeq();
        int id = int.Parse(table["id"].ToString());

        seqAfter.Add(id, new ActionChangeData(AfterRefreshEnergy, table));
    }
    /// <summary>
    /// Draws energy as a fraction and as a cur/max label; 30 of 120 gives a fill of 0.25 and the
    /// text 30/120.
    /// </summary>
    public void AfterRefreshEnergy(Hashtable table)
    {
        int curEnergy = (int)table["curEnergy"];
        int maxEnergy = (int)table["maxEnergy"];

        SendMsg("TimeLeftPro", UICtlMsg.SLM_SET_VALUE, (float)curEnergy / (float)maxEnergy);
        SendMsg("TimeLeftPro", UICtlMsg.CM_SET_TEXT, curEnergy.ToString() + "/" + maxEnergy.ToString());
    }

    #region 战斗中的UI显示

    /// <summary>
    /// Rebuilds the hero sprite from scratch. It creates and parents it hidden, applies for its
    /// atlas, fills position, life and polar values, then pushes skills and the polar counters.
    /// </summary>
    public void SetHeroInfo(Hashtable table)
    {
        int id = (int)table["id"];
        var pid = (U2D.Model.Feature.Common.PId)IdMgr.Instance.GetObjectById(id);
        var player = pid.GetParents<SgmrzCombatPlayer>();

        //先把图像隐藏
        if (null != this.hero)
        {
            // Any earlier hero sprite is destroyed first, so calling this twice leaves only one.
            this.hero.Destroy();
            this.hero = null;
        }
        this.hero = tk2dxNS.tk2dx.CreateSprite<ShowHero>("Hero");

        this.hero.SetNormal();

        //注意此代码必须在创建对象之后 在设置对象信息之前
        hero.AddController(new RuneAction());

        tk2dxNS.tk2dx.SpriteChildOf(this.fightObjects, this.hero);
        this.hero.depth = -1;
        // The sprite stays disabled until ShowHeroImg has built its image from the loaded atlas.
        tk2dxNS.tk2dx.SetSpriteEnable(this.hero, false);
        heroAtlasName = GeneralMgr.Instance.ChangePlayerIconName(player.GetIcon());
        DynamicAtlasMgr.Instance.ApplyFor(heroAtlasName, "FightDlg",
            (bool isDirect) => {
                // When the atlas manager reports isDirect, the coroutine gets needLoad false and
                // waits for the end of the frame before building the image.
                CmdTarget.StartCoroutine(ShowHeroImg(!isDirect));
            }, () =>
            {
                LogManager.Instance.Log("FightDlg 加载玩家图集失败");
            });
        tk2dxNS.tk2dx.SetSpritePosition(this.hero, new Vector2(_herox, _heroy));
        tk2dxNS.tk2dx.SetName(this.hero, "Hero");

        // gameType Hero selects the HeroTotalPolar counters and the heroSkill slot names
        // elsewhere.
        this.hero.gameId = id;
        this.hero.gameType = "Hero";
        this.hero.maxLife = player.MaxLife;
        this.hero.curLife = player.Life;
        this.hero.trueMaxLife = player.TrueMaxLife;
        this.ChangeBarValue("HeroLifePro/HeroLife", this.hero.curLife, this.hero.maxLife);

        // Every polar in GsConst.POlAR_LIST gets an entry, with 0 for any the player lacks, so
        // later lookups on PolarValue always find each listed key.
        this.hero.PolarValue.Clear();

        Dictionary<string, int> tempPolar = player.GetFPolar().PolarMap;
        foreach (string polarStr in GsConst.POlAR_LIST)
        {
            if (tempPolar.ContainsKey(polarStr))
            {
                hero.PolarValue[polarStr] = tempPolar[polarStr];
            }
            else
            {
                hero.PolarValue[polarStr] = 0;
            }
        }

        // Skill data goes to SkillMgr before the counters are drawn; the slot display itself is
        // built by SetSkillInfo.
        SkillMgr.Instance.SetSkillInfo(table);
        UpdateTotalPolar(hero.gameType, hero.PolarValue);

    }

    /// <summary>
    /// Builds the hero image once its atlas is available. It stops when the dialog is not
    /// initialized or not visible, when CleanPlayerInfo has already cleared the atlas name, or when
    /// the atlas cannot be taken.
    /// </summary>
    public IEnumerator ShowHeroImg(bool needLoad)
    {
        if (!IsInit || !Visibled)
        {
            yield break;
        }
        if (!needLoad)
        {
            yield return new WaitForEndOfFrame();
        }
        if (string.IsNullOrEmpty(this.heroAtlasName))
        {
            yield break;
        }
        var heroAtlas = DynamicAtlasMgr.Instance.Take(this.heroAtlasName);
        if (null==heroAtlas)
	    {
            yield break;
	    }
        // The collection data made here is what CleanPlayerInfo destroys through hero.Collection.
        U2DSpriteCollectionData data = tk2dxNS.tk2dx.CreateSpriteCollectionData(
                heroAtlas.GetComponent<UIAtlas>(),
                tk2dSpriteCollectionSize.Explicit(320f, 640f));
        hero.SetSprite(data, GeneralMgr.Instance.GetPlayerImgName(this.heroAtlasName, 2));
        // The image is sized to 150 by 180 before the sprite is enabled, so it first appears at
        // that size.
        tk2dxNS.tk2dx.SetSpriteSize(this.hero, new Vector2(150, 180), true);
        tk2dxNS.tk2dx.SetSpriteEnable(this.hero, true);
    }

    /// <summary>
    /// Same sequence as SetHeroInfo, for the monster side. The atlas and icon come from the player
    /// icon when FromType is 1 and from the monster's GeneralData otherwise.
    /// </summary>
    public void SetMonsterInfo(Hashtable table)
    {
        int id = (int)table["id"];
        var pid = (U2D.Model.Feature.Common.PId)IdMgr.Instance.GetObjectById(id);
        var monsterObj = pid.GetParents<SgmrzCombatMonster>();

        //有可能没创建怪物，先隐藏图象 防止初使化错误
        if (null != this.monster)
        {
            this.monster.Destroy();
            this.monster = null;
        }
        this.monster = tk2dxNS.tk2dx.CreateSprite<ShowMonster>("Monster");

        this.monster.SetNormal();

        //添加转魂控制器
        //此代码必须在对象创建之后 对象信息设置之前
        monster.AddController(new RuneAction());

        tk2dxNS.tk2dx.SpriteChildOf(this.fightObjects, this.monster);
        this.monster.depth = -1;

        tk2dxNS.tk2dx.SetSpriteEnable(this.monster, false);

        if (monsterObj.FromType == 1)
        {
            monsterAtlasName = GeneralMgr.Instance.ChangePlayerIconName(monsterObj.GetIcon());
        }
        else
        {
            monsterAtlasName = LoadObjectMgr.Instance.GetObjectData<GeneralData>(monsterObj.ClassId).IconAtlas;
        }

        // Both icon variants request image variant 2, the same one ShowHeroImg uses for the hero.
        if (monsterObj.FromType == 1)
        {
            monsterIcon = GeneralMgr.Instance.GetPlayerImgName(monsterObj.GetIcon(), 2);
        }
        else
        {
            monsterIcon = GeneralMgr.Instance.GetGeneralImgName(monsterObj.ClassId, monsterObj.Star, 2);
        }


        DynamicAtlasMgr.Instance.ApplyFor(monsterAtlasName, "FightDlg",
            (bool isDirect) => {
                CmdTarget.StartCoroutine(SetMonsterImg(!isDirect));
            }, () =>
            {
                LogManager.Instance.Log("FightDlg 加载怪物图集失败");
            });

        tk2dxNS.tk2dx.SetSpritePosition(this.monster, new Vector2(_monsterx, _monstery));
        tk2dxNS.tk2dx.SetName(this.monster, "Monster");


        this.monster.gameId = id;
        // The lowercase gameType monster is pasted into counter names by UpdateTotalPolar, giving
        // paths like MonsterTotalPolar/monsterFire.
        this.monster.gameType = "monster";
        this.monster.maxLife = monsterObj.MaxLife;
        this.monster.curLife = monsterObj.Life;
        this.monster.trueMaxLife = monsterObj.TrueMaxLife;
        this.ChangeBarValue("monsterLifePro/monsterLife", this.monster.curLife, this.monster.maxLife);

        this.monster.PolarValue.Clear();
        Dictionary<string, int> tempPolar = monsterObj.GetFPolar().PolarMap;
        foreach (string polarStr in GsConst.POlAR_LIST)
        {
            if (tempPolar.ContainsKey(polarStr))
            {
                monster.PolarValue[polarStr] = tempPolar[polarStr];
            }
            else
            {
                monster.PolarValue[polarStr] = 0;
            }
        }

        SkillMgr.Instance.SetSkillInfo(table);
        UpdateTotalPolar(monster.gameType, monster.PolarValue);
    }


    /// <summary>
    /// Monster counterpart of ShowHeroImg, with the same early exits; it also mirrors the sprite so
    /// the monster faces the hero.
    /// </summary>
    public IEnumerator SetMonsterImg(bool needLoad)
    {

        if (!IsInit || !Visibled)
        {
            yield break;
        }
        if (!needLoad)
        {
            yield return new WaitForEndOfFrame();
        }
        if (string.IsNullOrEmpty(monsterAtlasName))
        {
            yield break;
        }
        var monsterAtlas = DynamicAtlasMgr.Instance.Take(this.monsterAtlasName);
        if (null == monsterAtlas)
        {
            yield break;
        }
        U2DSpriteCollectionData data = tk2dxNS.tk2dx.CreateSpriteCollectionData(
                monsterAtlas.GetComponent<UIAtlas>(),
                tk2dSpriteCollectionSize.Explicit(320f, 640f));
        monster.SetSprite(data, monsterIcon);
        tk2dxNS.tk2dx.SetSpriteSize(this.monster, new Vector2(150, 180), true);
        tk2dxNS.tk2dx.SetSpriteEnable(this.monster, true);
        monster.flipHorizontal = true;
    }
    #endregion

    /// <summary>
    /// Overwrites only the polar keys present in polarMap, leaving others as they were, and redraws
    /// only those counters.
    /// </summary>
    public void RefreshAfterUseSkill(Hashtable table)
    {
        int id = (int)table["id"];
        ShowPlayer player = CustomCharacter.GetCustomCharacter(id) as ShowPlayer;
        Dictionary<string, int> polarMap = (Dictionary<string, int>)table["polarMap"];
        foreach (var item in polarMap)
        {
            string polar = item.Key;
            player.PolarValue[polar] = item.Value;
        }
        this.UpdateTotalPolar(player.gameType, polarMap);
    }

    /// <summary>
    /// Writes each polar value into a counter label. The hero's Fire goes to
    /// HeroTotalPolar/HeroFire, and the monster's to MonsterTotalPolar/monsterFire. A null or empty
    /// map changes nothing.
    /// </summary>
    public void UpdateTotalPolar(string gameType, Dictionary<string, int> polarMap)
    {
        if (null == polarMap || polarMap.Count == 0)
        {
            return;
        }
        string heroType = string.Empty;
        if (gameType == "Hero")
        {
            heroType = "HeroTotalPolar/";
        }
        else
        {
            heroType = "MonsterTotalPolar/";
        }
        foreach (var item in polarMap)
        {
            this.SendMsg(heroType + gameType + item.Key, UICtlMsg.CM_SET_TEXT, item.Value.ToString());
        }
    }

    /// <summary>
    /// Replaces the player's whole polar map with the given one, so keys absent from the table are
    /// dropped, then redraws the given keys.
    /// </summary>
    public void RefreshPlayerPolar(Hashtable table)
    {
        int id = (int)table["id"];
        ShowPlayer player = CustomCharacter.GetCustomCharacter(id) as ShowPlayer;

        Dictionary<string, int> dict = (Dictionary<string, int>)table["polarValue"];
        player.PolarValue.Clear();
        foreach (string key in dict.Keys)
        {
            player.PolarValue.Add(key, dict[key]);
        }

        this.UpdateTotalPolar(player.gameType, dict);
    }
    /// <summary>
    /// Must run before SetPlayerInitInfo and the attack methods, since heroId and monsterId start
    /// at 0 and every routing check compares against them.
    /// </summary>
    public void PlayerIdInfo(Hashtable table)
    {
        this.heroId = (int)table["heroId"];
        this.monsterId = (int)table["monsterId"];
    }

    /// <summary>
    /// Routes the init table by id; an id that matches neither side is ignored. If both stored ids
    /// are equal, only the hero is set.
    /// </summary>
    public void SetPlayerInitInfo(Hashtable table)
    {
        int id = (int)table["id"];
        if (heroId == id)
        {
            SetHeroInfo(table);
        }
        else if (monsterId == id)
        {
            SetMonsterInfo(table);
        }
    }

    /// <summary>
    /// 响应开溜按钮的点击事件，询问客户端该如何处理。
    /// </summary>
    /// <param name="param"></param>
    /// <param name="paramEx"></param>
    /// <returns></returns>
    CtlMsgObject OnFleeBtn(object param, object paramEx)
    {
        // Without a room the screen switches straight back to the normal game state.
        BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
        if (null == room)
        {
            LogManager.Instance.LogWarning("战斗对象已经不存在了，直接切换");
            GameMgr.Instance.ChangeState(GameMgr.ScenesState.SS_NORMAL_STATE);

            return null;
        }

        // Once the room is in EndGame, the button force-ends the fight instead of asking for
        // confirmation.
        if (room.IsInState(CombatStateType.EndGame))
        {
            CombatRoomMgr.Instance.ForceEndGame(true, -1);
            return null;
        }

        // Fleeing is only offered on the player's own round and while the room waits for an
        // operation; otherwise it just logs a warning.
        if (!CombatRoomMgr.Instance.IsMyRound())
        {
            LogManager.Instance.LogWarning("不是自己的回合不能点击开溜按钮。");
            return null;
        }

        if (!CombatRoomMgr.Instance.GetRoom().IsInState(CombatStateType.WaitOperate))
        {
            LogManager.Instance.LogWarning("非等待操作状态下不能点击开溜按钮。");
            return null;
        }

        string msg = "开溜即可立刻退出战斗，且本次战斗默认为失败。";
        Hashtable table = new Hashtable();
        // The confirmation dialog calls DoFlee with the empty table if the player accepts.
        GlobalFunction.ShowCfmDlg(msg, DoFlee, table);
        return null;
    }
    /// <summary>
    /// Ignores the table and asks CombatRoomMgr to flee.
    /// </summary>
    public void DoFlee(Hashtable table)
    {
        CombatRoomMgr.Instance.DoFlee();
    }



    /// <summary>
    /// 响应消息设置战斗结果。
    /// </summary>
    /// <param name="param"></param>
    /// <param name="paramEx"></param>
    /// <returns></returns>
    CtlMsgObject OnSetCombatResult(object param, object paramEx)
    {
        // Result 1 grays out the monster; any other value grays out the hero.
        int result = (int)param;
        if (result == 1)//玩家赢
        {
            monster.SetGray();
        }
        else
        {
            hero.SetGray();
        }
        return null;
    }

    /// <summary>
    /// 获取战斗角色显示对象消息的消息委托实现。
    /// </summary>
    /// <param name="param"></param>
    /// <param name="paramEx"></param>
    /// <returns></returns>
    CtlMsgObject OnGetShowPlayer(object param, object paramEx)
    {
        // Hands back the display object for an id, checking heroId first; an unknown id yields
        // CtlMsgObject.Null.
        int id = (int)param;
        if (heroId == id)
        {
            return CtlMsgObject.Create(hero);
        }
        else if (monsterId == id)
        {
            return CtlMsgObject.Create(monster);
        }
        else
        {
            return CtlMsgObject.Null;
        }
    }

    /// <summary>
    /// Same routing as OnGetShowPlayer for direct callers, returning null for an unknown id.
    /// </summary>
    public ShowPlayer GetShowPlayerById(int id)
    {
        if (heroId == id)
        {
            return hero;
        }
        else if (monsterId == id)
        {
            return monster;
        }
        return null;
    }

    #region 玩家

    /// <summary>
    /// Needs the hero set, because it reads hero.gameId.
    /// </summary>
    public void OnHeroClick()
    {
        CmdTarget.StartCoroutine(ShowPlayerInfo(hero.gameId));
    }

    IEnumerator ShowPlayerInfo(int id)
    {
        // Shows the info dialog if it is already initialized but hidden, otherwise waits for it to
        // open, and then asks it to fill in the clicked fighter's id.
        Dialog dlg = DlgMgr.GetCmdTarget<Dialog>("CombatPlayerInfoDlg");
        if (dlg != null && dlg.IsInit)
        {
            if (!DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
            {
                DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_SET_VISIBLED, true);
            }
        }
        else
        {
            yield return CmdTarget.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("CombatPlayerInfoDlg"));
        }
        DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "SetDlgInfo", id);

    }

    public void OnMonsterClick()
    {
        CmdTarget.StartCoroutine(ShowPlayerInfo(monster.gameId));

    }

    #endregion

    #region 武将技能
    /// <summary>
    /// Hides all ten skill slots on both sides.
    /// </summary>
    public void ClearAllDisplay()
    {
        InitSkillDisplay("heroSkill");
        InitSkillDisplay("monsterSkill");
    }

    /// <summary>
    /// The name must be heroSkill or monsterSkill; it hides slots 1 to 5 with that prefix.
    /// </summary>
    private void InitSkillDisplay(string name)
    {
        for (int i = 1; i <= 5; i++)
        {
            string obj = name + i;
            this.SendMsg(obj, UICtlMsg.CM_SET_VISIBLED, false);
        }
    }

    /// <summary>
    /// GameId->UI控件名字
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetObjectNameById(int id)
    {
        // Maps a character id to its slot prefix: gameType Hero gives heroSkill, and anything else
        // gives monsterSkill. It assumes the id resolves to a sprite.
        CustomSprite sp = CustomCharacter.GetCustomCharacter(id);
        string name = "";
        if (sp.gameType.Equals("Hero"))
        {
            name = "heroSkill";
        }
        else
        {
            name = "monsterSkill";
        }
        return name;
    }

    /// <summary>
    /// For every character in the room it collects the generals' skill ids and distinct class ids.
    /// It then registers effect and sound loaders and applies for the general icon atlases.
    /// </summary>
    public void LoadSkillRes(BaseCombatRoom room)
    {
        List<int> playerList = room.CombatCharacterIdList;
        foreach (int id in playerList)
        {
            U2D.Model.Feature.Common.PId pid = (U2D.Model.Feature.Common.PId)IdMgr.Instance.GetObjectById(id);
            var player = pid.GetParents<SgmrzCombatCharacter>();
            List<int> skillList = new List<int>();
            List<string> soundList = new List<string>();
            List<SgmrzCombatGeneral> generals = player.GetAllCombatGeneral();
            int index = 0;
            for (index = 0; index < generals.Count; index++)
            {
                ShowGeneral general = new ShowGeneral(generals[index]);
                skillList.Add(general.skill.classId);
                // Class ids double as sound names and are deduplicated per character.
                if (!soundList.Contains(generals[index].ClassId.ToString()))
                {
                    soundList.Add(generals[index].ClassId.ToString());
                }
            }



            LoadSkillMagic(skillList);
            LoadSkillSound(soundList);
            LoadGeneralAtlas(generals, player);
        }
    }


    /// <summary>
    /// Lays out one side's five slots. Each general goes to its CombatPos, or to its list position
    /// plus one when CombatPos is 0, and every slot left over becomes an empty placeholder with a
    /// position tip.
    /// </summary>
    public void SetSkillInfo(Hashtable table)
    {
        int id = (int)table["id"];
        U2D.Model.Feature.Common.PId pid = (U2D.Model.Feature.Common.PId)IdMgr.Instance.GetObjectById(id);
        var player = pid.GetParents<SgmrzCombatCharacter>();

        string obj = GetObjectNameById(id);

        InitSkillDisplay(obj);

        List<SgmrzCombatGeneral> list = player.GetAllCombatGeneral();

        HashSet<int> set = new HashSet<int>();
        int index = 0;
        //添加上阵武将
        for (index = 0; index < list.Count; index++)
        {
            ShowGeneral general = new ShowGeneral(list[index]);
            // With two generals whose CombatPos values are 0 and 4, the first takes slot 1 and the
            // second slot 4, leaving slots 2, 3 and 5 as placeholders.
            int pos = general.CombatPos == 0 ? index + 1 : general.CombatPos;
            string cmdName = obj + pos.ToString();
            this.AddGeneral(player, general, cmdName);
            set.Add(pos);
        }

        //战位补齐
        for (index = 1; index <= 5; index++)
        {
            // Slots taken by a general are skipped; the rest show only the frame sprite and the
            // tip.
            if (set.Contains(index))
            {
                continue;
            }

            string npc = obj + index;
            CmdTarget target = this.GetCmdTarget(npc);
            target.Visibled = true;
            string s = string.Format("{0}/0/", npc);
            this.SendMsg(s + "0 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
            this.SendMsg(s + "BackImg1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            this.SendMsg(s + "BackImg2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            this.SendMsg(s + "NuqiMan1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            this.SendMsg(s + "NuqiMan2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            this.SendMsg(s + "BackImg3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            this.SendMsg(s + "kuang ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            this.SendMsg(s + "Label1", UICtlMsg.CM_SET_VISIBLED, false);
            this.SendMsg(s + "Label2", UICtlMsg.CM_SET_VISIBLED, false);
            this.SendMsg(s + "Label3", UICtlMsg.CM_SET_VISIBLED, false);

            this.SendMsg(s + "TipSprite", UICtlMsg.CM_SET_VISIBLED, true);
            // The tip sprite name carries the slot number, for example slc_HeroPos3.
            this.SendMsg(s + "TipSprite", UICtlMsg.SPM_SET_SPRITE, string.Format("slc_HeroPos{0}", index));

            // Placeholders also get click handlers, which is how OnClickSkillBtn can show the
            // level requirement for an empty hero slot.
            this.AddSkillBtnEvent(npc);
        }
    }

    /// <summary>
    /// Maps an element to its dot sprite suffix; Metal gives _e and Earth _a. Any unlisted value
    /// falls back to _e.
    /// </summary>
    private string GetDotMaterialByPolar(string polar)
    {
        switch (polar)
        {
            case "Metal": return "_e";
            case "Wood": return "_d";
            case "Water": return "_c";
            case "Fire": return "_b";
            case "Earth": return "_a";
            default: return "_e";
        }
    }

    /// <summary>
    /// Maps quality to a frame sprite suffix; quality 2 gives _5 and 4 gives _2. Out-of-range
    /// values fall back to _1.
    /// </summary>
    private string GetKuangImgName(int quality)
    {
        switch (quality)
        {
            case 1: return "_1";
            case 2: return "_5";
            case 3: return "_4";
            case 4: return "_2";
            case 5: return "_3";
            default: return "_1";
        }
    }

    /// <summary>
    /// Fills one slot with a general. It registers the slot name with SkillMgr, sets the portrait,
    /// grayed at half its atlas size, and stops there when the general has no skill. Otherwise it
    /// sets the polar cost labels and dots, the quality frame, and click handlers.
    /// </summary>
    public void AddGeneral(SgmrzCombatCharacter player, ShowGeneral general, string objectName)
    {
        SkillMgr.Instance.AddObjectNameToShowGeneral(objectName, general);

        CmdTarget holder = this.GetCmdTarget(objectName);
        holder.Visibled = true;

        string s = string.Format("{0}/0/", objectName);
        this.SendMsg(s + "0 ( Sprite )", UICtlMsg.STM_SET_UIATLAS, this.imgs.GetComponent<UIAtlas>());
        this.SendMsg(s + "0 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, general.portrait, 1);

        //预先设置大小 这样可以直接使用资源中的大小

        IAtlas.Sprite spr = this.imgs.GetComponent<UIAtlas>().GetSprite(general.portrait);
        // Half of the atlas sprite's outer size: a 200 by 240 portrait is shown at 100 by 120.
        this.SendMsg(s + "0 ( Sprite )", UICtlMsg.CM_SET_SIZE,
            spr.outer.width * 0.5f, spr.outer.height * 0.5f);

        this.SendMsg(s + "0 ( Sprite )", UICtlMsg.SPM_SET_GRAY, true);

        this.SendMsg(s + "TipSprite", UICtlMsg.CM_SET_VISIBLED, false);

        ShowSkill skillObj = general.skill;

        // A general without a skill keeps only the gray portrait, and its slot gets no click
        // handlers.
        if (null == skillObj)
        {
            return;
        }

        //技能需要的内力
        Dictionary<string, int> polarNeeded = skillObj.NeedPolarVar;

        int index = 1;
        // Each required polar in enumeration order takes slot 1, 2 and so on; its animation prefix
        // is the lowercase polar name, so Fire becomes fire.
        foreach (string polar in polarNeeded.Keys)
        {
            CmdTarget map = this.GetCmdTarget(s + "NuqiMan" + index + " ( Sprite )");
            map.GetComponent<UISpriteAnimation>().namePrefix = polar.ToLower();
            index++;
        }

        CmdTarget backImg3 = this.GetCmdTarget(s + "BackImg3 ( Sprite )");
        // BackImg3 pulses in alpha from 0.8 to 0 in ping-pong; it is hidden below and
        // RefreshSkillEach shows it while the skill is active.
        UITweener t = TweenAlphaEx.Begin(backImg3.GetComponent<Transform>().gameObject, 0.8f, 0.0f);
        t.style = UITweener.Style.PingPong;

        this.SendMsg(s + "BackImg1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg(s + "BackImg2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg(s + "NuqiMan1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg(s + "NuqiMan2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg(s + "BackImg3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg(s + "Label1", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg(s + "Label2", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg(s + "Label3", UICtlMsg.CM_SET_VISIBLED, false);
        // The quality frame is always shown for a general with a skill.
        string kuangToChoice = this.GetKuangImgName(general.quality);
        this.SendMsg(s + "kuang ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
        this.SendMsg(s + "kuang ( Sprite )", UICtlMsg.SPM_SET_SPRITE, kuangToChoice);

        index = 1;
        // Iterates the same keys in the same order as the loop above, so label, dot and NuqiMan
        // slot numbers line up with the animation prefixes set there.
        foreach (string polar in polarNeeded.Keys)
        {
            this.SendMsg(s + "Label" + index, UICtlMsg.CM_SET_VISIBLED, true);
            this.SendMsg(s + "Label" + index, UICtlMsg.CM_SET_TEXT, polarNeeded[polar].ToString());
            this.SendMsg(s + "BackImg" + index + " ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
            string matName = this.GetDotMaterialByPolar(polar);
            this.SendMsg(s + "BackImg" + index + " ( Sprite )", UICtlMsg.SPM_SET_SPRITE, matName);
            // Compares against the model's polar map, while RefreshSkillEach compares against
            // ShowPlayer.PolarValue.
            Dictionary<string, int> tempMap = player.GetFPolar().PolarMap;
            int polarNumNeeded = polarNeeded[polar];
            //角色的当前怒气值
            int currentPolarNum = 0;
            tempMap.TryGetValue(polar, out currentPolarNum);
            // Needing 3 and having 5 turns the label red and shows the full marker. A polar
            // missing from the map counts as 0, so any positive cost shows white.
            if (currentPolarNum >= polarNumNeeded)
            {
                this.SendMsg(s + "NuqiMan" + index + " ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
                this.SendMsg(s + "Label" + index, UICtlMsg.BTM_SET_TEXTCOLOR, Color.red);
            }
            else
            {
                this.SendMsg(s + "Label" + index, UICtlMsg.BTM_SET_TEXTCOLOR, Color.white);
            }
            index++;
        }

        this.AddSkillBtnEvent(objectName);

    }

    /// <summary>
    /// Registers click, drag and drop handlers on the slot's 0 child under the slot name;
    /// OnClickSkillBtn casts its param to that name string.
    /// </summary>
    private void AddSkillBtnEvent(string objectName)
    {
        CmdTarget skill = this.GetCmdTarget(string.Format("{0}/0", objectName));
        skill.AddMsg(UICtlMsg.BN_CLICKED, objectName, OnClickSkillBtn);
        skill.AddMsg(UICtlMsg.DLGS_ONDRAG, objectName, OnDraggin);
        skill.AddMsg(UICtlMsg.DLGS_ONDROP, objectName, OnDropTo);

    }

    /// <summary>
    /// Collects each general's icon atlas once into generalAtlas, skipping the atlas of a FromType
    /// 0 monster's own GeneralData. It then applies for the whole accumulated list, not only the
    /// names added in this call.
    /// </summary>
    private void LoadGeneralAtlas(List<SgmrzCombatGeneral> gList, SgmrzCombatCharacter player) {
        if ((null == gList) || (gList.Count == 0))
        {
            return;
        }
        string monsterIconAtlas = string.Empty;
        if (player is SgmrzCombatMonster)
        {
            var monster = player as SgmrzCombatMonster;
            if (0 == monster.FromType) {
                monsterIconAtlas = LoadObjectMgr.Instance.GetObjectData<GeneralData>(monster.ClassId).IconAtlas;
            }
            
        }
        foreach (SgmrzCombatGeneral general in gList)
        {
            string iconName = general.GetIconAtlas();
            if (iconName.Equals(monsterIconAtlas)) {
                continue;
            }
            if (this.generalAtlas.Contains(iconName)) {
                continue;
            }
            this.generalAtlas.Add(iconName);
        }
        DynamicAtlasMgr.Instance.ApplyFor(this.generalAtlas, "FightDlg", null, null);
    }

    /// <summary>
    /// Drag and drop are registered for every slot but deliberately do nothing and return null.
    /// </summary>
    public CtlMsgObject OnDraggin(object param, object paramEx)
    {
        return null;
    }

    public CtlMsgObject OnDropTo(object param, object paramEx)
    {
        return null;
    }

    /// <summary>
    /// Expects generalNum plus tables general1..generalN, each carrying generalId, cd and isActive.
    /// It updates each general's skill and redraws it, skipping generals without a skill.
    /// </summary>
    public void RefreshAllSkill(Hashtable table)
    {
        int id = (int)table["id"];
        ShowPlayer player = CustomCharacter.GetCustomCharacter(id) as ShowPlayer;
        int num = (int)table["generalNum"];
        for (int i = 1; i <= num; i++)
        {
            Hashtable generalTable = (Hashtable)table["general" + i];
            ShowGeneral general = SkillMgr.Instance.GetShowGeneralById((int)generalTable["generalId"]);
            ShowSkill skill = general.skill;

            if (null == skill)
            {
                continue;
            }
            skill.cd = (int)generalTable["cd"];
            skill.isActive = (bool)generalTable["isActive"];

            this.RefreshSkillEach(general, player);
        }

    }

    /// <summary>
    /// Redraws one general's slot: the portrait is normal with a pulsing glow when active and gray
    /// without it otherwise. The cooldown label is hidden at 0, and each polar cost is highlighted
    /// when the player's current polar meets it.
    /// </summary>
    public void RefreshSkillEach(ShowGeneral general, ShowPlayer player)
    {
        ShowSkill skillObj = general.skill;
        if (null == skillObj)
        {
            return;
        }
        string objName = SkillMgr.Instance.GetObjectNameByShowGeneralId(general.gameId);
        // A general that was never placed through AddGeneral has no slot name, and nothing is
        // drawn.
        if (null == objName)
        {
            return;
        }
        string s = string.Format("{0}/0/", objName);
        if (skillObj.isActive)
        {
            this.SendMsg(s + "0 ( Sprite )", UICtlMsg.SPM_SET_NORMAL, true);
            this.SendMsg(s + "BackImg3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
        }
        else
        {
            this.SendMsg(s + "0 ( Sprite )", UICtlMsg.SPM_SET_GRAY, true);
            this.SendMsg(s + "BackImg3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        }
        if (skillObj.cd == 0)
        {
            this.SendMsg(s + "Label3", UICtlMsg.CM_SET_VISIBLED, false);
        }
        else
        {
            this.SendMsg(s + "Label3", UICtlMsg.CM_SET_VISIBLED, true);
            this.SendMsg(s + "Label3", UICtlMsg.CM_SET_TEXT, skillObj.cd.ToString());
        }
        int index = 1;
        Dictionary<string, int> polarNeeded = skillObj.NeedPolarVar;
        Dictionary<string, int> polarOwned = player.PolarValue;
        foreach (string polar in polarNeeded.Keys)
        {
            int polarNumNeeded = polarNeeded[polar];
            int currentPolarNum = 0;
            polarOwned.TryGetValue(polar, out currentPolarNum);
            // A missing polar counts as 0. Meeting the cost highlights the dot, turns the label
            // red and shows the full marker; falling short reverses all three.
            if (currentPolarNum >= polarNumNeeded)
            {
                this.SendMsg(s + "BackImg" + index + " ( Sprite )", UICtlMsg.SPM_SET_HIGHLIGHT, 0);
                this.SendMsg(s + "Label" + index, UICtlMsg.BTM_SET_TEXTCOLOR, Color.red);
                this.SendMsg(s + "NuqiMan" + index + " ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
            }
            else
            {
                this.SendMsg(s + "BackImg" + index + " ( Sprite )", UICtlMsg.SPM_SET_NORMAL, 0);
                this.SendMsg(s + "Label" + index, UICtlMsg.BTM_SET_TEXTCOLOR, Color.white);
                this.SendMsg(s + "NuqiMan" + index + " ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            }
            index++;
        }
    }

    /// <summary>
    /// Single-general form of RefreshAllSkill; the table carries id, generalId, cd and isActive.
    /// </summary>
    public void RefreshSingleSkill(Hashtable table)
    {
        int id = (int)table["id"];
        ShowPlayer player = CustomCharacter.GetCustomCharacter(id) as ShowPlayer;
        ShowGeneral general = SkillMgr.Instance.GetShowGeneralById((int)table["generalId"]);
        ShowSkill skill = general.skill;
        if (null == skill)
        {
            return;
        }
        skill.cd = (int)table["cd"];
        skill.isActive = (bool)table["isActive"];
        Hashtable polarInfo = new Hashtable();
        polarInfo["id"] = id;
        polarInfo["polarValue"] = player.PolarValue;

        this.RefreshSkillEach(general, player);
    }

    /// <summary>
    /// Closes any open cast tip first. A slot without a general is ignored on the monster side; on
    /// the hero side it prompts with the level needed for that slot number.
    /// </summary>
    public CtlMsgObject OnClickSkillBtn(object param, object paramEx)
    {
        if (DlgMgr.SendMsg("CastSkillTipDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
        {
            DlgMgr.SendMsg("CastSkillTipDlg", null, UICtlMsg.CM_CLOSE);
        }
        string name = (string)param;
        ShowGeneral general = SkillMgr.Instance.GetShowGeneralByObjectName(name);
        if (null == general)
        {
            if (name.StartsWith("monsterSkill"))
            {
                return null;
            }
            // heroSkill4 yields slot 4, which is passed to GetRequireGeneralLevelByCombatPos.
            int clickIndex = this.GetCtlIndex(name);
            GlobalFunction.Prompt(string.Format("武将等级至少达到{0}级，才可参战到这个武将位上。",
                GlobalFunction.GetRequireGeneralLevelByCombatPos(clickIndex)), 3);
            return null;
        }
        // Any name containing hero, such as heroSkill2, marks the general as the player's own.
        bool heroGeneral = false;
        if (name.Contains("hero"))
        {
            heroGeneral = true;
        }
        CmdTarget.StartCoroutine(this.ShowSkillInfo(general, heroGeneral));
        return null;
    }

    /// <summary>
    /// Reads the slot number after the prefix: heroSkill3 gives 3 and monsterSkill5 gives 5. Other
    /// names give -1, and a non-numeric suffix makes int.Parse throw.
    /// </summary>
    private int GetCtlIndex(string ctlName)
    {
        int start = -1;
        if (ctlName.StartsWith("heroSkill"))
        {
            start = "heroSkill".Length;
        }
        else if (ctlName.StartsWith("monsterSkill"))
        {
            start = "monsterSkill".Length;
        }
        if (start != -1)
        {
            return int.Parse(ctlName.Substring(start));
        }
        return -1;
    }

    /// <summary>
    /// Notifies the guide managers of the click, opens the general info dialog if it is hidden,
    /// passes it the general with isDestroyAtlas false, then reports the click back to GuideMgr.
    /// </summary>
    IEnumerator ShowSkillInfo(ShowGeneral general, bool heroGeneral) {
        GuideCombat2Mgr.Instance.CsGc2ClickSkill();
        GuideCombat2Mgr.Instance.CsGc2ClickSkillAgain();

        GuideCombat3Mgr.Instance.CsGc3ClickSkill();

        if (!DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
        {
            yield return CmdTarget.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("CombatGeneralInfoDlg"));
        }

        Hashtable table = new Hashtable();
        table["general"] = general;
        table["heroGeneral"] = heroGeneral;
        table["isDestroyAtlas"] = false;

        DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "ShowGeneralInfo", table);

        // CSAfterClickSkill is only called when a current guide skill type exists;
        // CSAfterClickRuneSkill always runs.
        string type = GuideMgr.Instance.GetCurGtSkill();

        if (type != null)
            GuideMgr.Instance.CSAfterClickSkill(type);

        GuideMgr.Instance.CSAfterClickRuneSkill();
    }

  

    /// <summary>
    /// Registers a loader for each effect name not already in magics, using the effect names that
    /// SkillMgr lists per skill id. Skill ids without an entry are skipped.
    /// </summary>
    private void LoadSkillMagic(List<int> skills)
    {
        List<string> tempMagics = new List<string>(); 
        foreach (int skillIndex in skills)
        {
            string[] magicArr;
            if (!SkillMgr.Instance.general2Effects.TryGetValue(skillIndex, out magicArr))
            {
                continue;
            }
            for (int i = 0; i < magicArr.Length; i++)
			{
                if (this.magics.Contains(magicArr[i]))
                {
                    continue;
                }
                this.magics.Add(magicArr[i]);
                if (!tempMagics.Contains(magicArr[i]))
                {
                    tempMagics.Add(magicArr[i]);
                }
			}
        }

        // hongtianlei is always loaded once, whatever the skills.
        if (!magics.Contains("hongtianlei"))
        {
            if (!tempMagics.Contains("hongtianlei"))
            {
                tempMagics.Add("hongtianlei");
            }
            this.magics.Add("hongtianlei");
        }

        //创建读取器
        foreach (string magic in tempMagics)
        {
            // Each new effect gets its own loader registered with the combat room.
            tk2dSpriteAnimationLoadContext ctx = this.CreateAnimationLoader(magic);
            CombatRoomMgr.Instance.RegisterLoaderContext(ctx);
        }
    }



    /// <summary>
    /// Registers WAV loaders only for sounds SoundMgr cannot find yet.
    /// </summary>
    private void LoadSkillSound(List<string> sounds)
    {
        foreach (string sound in sounds)
        {
            AudioClip obj = SoundMgr.Instance.FindAudioClip(sound);
            if (null == obj)
            {
                U2D.LoadRes.Context.ILoadContext[] contexts = U2D.Util.AudioClipUtil.GetAuidoLoadContext(sound, UnityEngine.AudioType.WAV);
                for (int i = 0; i < contexts.Length; i++)
                {
                    CombatRoomMgr.Instance.RegisterLoaderContext(contexts[i]);
                }
            }
        }
    }

    /// <summary>
    /// Destroys every effect animation it can still find, asks the loader to unload unused assets,
    /// and nulls the list; an empty or null list returns early without unloading.
    /// </summary>
    private void CleanMagic()
    {
        if (null == magics || this.magics.Count <= 0)
        {
            return;
        }
        foreach (string magic in magics)
        {
            U2DSpriteAnimation ani = tk2dxNS.tk2dx.FindSpriteAnimation(magic);
            if (null != ani)
            {
                tk2dxNS.tk2dx.DestroyObject(ani);
            }
        }
        LoadResMgr.Instance.UnloadUnusedAssets();
        magics.Clear();
        magics = null;
    }

    /// <summary>
    /// For hongtianlei the context is named hongtianleiAnimation and points at
    /// /SpriteAnimation/hongtianleiAnimation.unity3d, passed through LoadUtil.GetResourcePath.
    /// </summary>
    private tk2dSpriteAnimationLoadContext CreateAnimationLoader(string name)
    {
        string ctxName = string.Format("{0}Animation", name);
        return new tk2dSpriteAnimationLoadContext(
            ctxName, name, LoadUtil.GetResourcePath
            (string.Format("/SpriteAnimation/{0}.unity3d", ctxName)));
    }

    /// <summary>
    /// Logs the error code of an effect context that failed to load.
    /// </summary>
    void HandleBatchContextOnLoadFailed(U2D.LoadRes.Context.ILoadContext ctx)
    {
        LogManager.Instance.LogError("无法加载技能光效：" + ctx.ErrorCode);
    }

    #endregion

    /// <summary>
    /// Shows or hides each side's attack marker from the two flags.
    /// </summary>
    public void ShowAttackFlag(Hashtable table)
    {
        bool heroFlag = (bool)table["heroFlag"];
        bool monsterFlag = (bool)table["monsterFlag"];

        this.SendMsg("HeroAttack ( Sprite )", UICtlMsg.CM_SET_VISIBLED, heroFlag);
        this.SendMsg("MonsterAttack ( Sprite )", UICtlMsg.CM_SET_VISIBLED, monsterFlag);
    }

    /// <summary>
    /// Plays the named element sprite's animation once from the start and hides the sprite when it
    /// finishes; an unknown name does nothing. The sprite needs the UISpriteAnimationEx added in
    /// Create.
    /// </summary>
    public void PlayMoveAni(string name)
    {
        Sprite sp = GetCmdTarget<Sprite>(name);
        if (null == sp)
        {
            return;
        }
        if (!sp.Visibled)
        {
            sp.Visibled = true;
        }
        UISpriteAnimationEx com = sp.GetComponent<UISpriteAnimationEx>();
        com.loop = false;
        com.Reset();
        com.onFinish = delegate
        {
            sp.Visibled = false;
        };
    }

    /// <summary>
    /// Signature of the parked attack closures held in delayShowAttackAniDict.
    /// </summary>
    public delegate void DelayShowAttackAni();

    /// <summary>
    /// 唤醒已有的攻击动画。
    /// </summary>
    /// <param name="comboIndex">连击序号。</param>
    public void WakeAttackAni(int comboIndex)
    {
        // Runs the parked closure and then drops it, so each combo index plays at most once; an
        // unknown index is ignored.
        if (delayShowAttackAniDict.ContainsKey(comboIndex))
        {
            DelayShowAttackAni dd = delayShowAttackAniDict[comboIndex];
            dd();
            delayShowAttackAniDict.Remove(comboIndex);
        }
    }
}
