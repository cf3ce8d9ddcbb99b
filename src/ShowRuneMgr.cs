/*
 * Keeps the visible rune board in step with game logic by creating, moving, swapping, replacing
 * and destroying rune sprites, drawing status overlays on runes and on board cells, and turning
 * clicks and drags into swap or skill requests. Many public methods do not touch the board
 * directly: they open ParSequence groups on SeqMgr and add ActionChangeData or animation entries.
 * Those entries carry callbacks (AfterCreate, AfterMove, AfterSwitch, AfterDestroy,
 * AfterChangeRune and the status methods) that update allRuner, the board-index-to-rune array, and
 * statusInChessboard, the per-cell overlay map. Runes are found by game id through GetRune and by
 * board index through allRuner, and each ShowRune's logicalPos links the two. InitBeforeCombat has
 * to run before InitRune or any rune creation, and Dispose clears what it filled so it can run
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using tk2dxNS;

/// <summary>
/// Init, Dispose and CanReInitialized are overridden below. CanReInitialized returning true,
/// together with Dispose emptying the container map, is what lets a later combat call
/// InitBeforeCombat again on the same instance.
/// </summary>
public class ShowRuneMgr : U2D.Mgrs.BaseMgrSingleton<ShowRuneMgr>
{
	/// <summary>
	/// OnClick compares a refused rune's classId with this value. Only this class gets an explicit
	/// prompt; runes of other classes that a skill refuses are ignored without a message.
	/// </summary>
	private const int UNIVERSAL_RUNE_CLASSID = 8;
	
	/// <summary>
	/// Distance a rune falls per board row. It is equal to posOffsetY, so a drop of n rows ends
	/// exactly n cells lower. The drop-time helpers multiply it by the row count.
	/// </summary>
	private const float DROP_DISTANCE_OF_PER_RUNE = 76.5f;
	
    /// <summary>
    /// Initial falling speed. Together with DROP_GRAVITY it gives the fall time t = sqrt(2d/g +
    /// (v0/g)^2) - v0/g that getDurationWhenDown1 and getDurationWhenDown2 compute.
    /// </summary>
    private const float DROP_START_SPEED = 153.0f;
    
    /// <summary>
    /// Constant downward acceleration used in the fall-time formula. At 1147.5 with a start speed
    /// of 153, v0/g is 0.1333 s.
    /// </summary>
    private const float DROP_GRAVITY=1147.5f;

    /// <summary>
    /// Top-left board origin. It stays at zero until InitRune sets it to (startPosOffsetX,
    /// startPosOffsetY), so positions computed before InitRune are measured from the scene origin.
    /// </summary>
    private Vector2 startPos = Vector2.zero;
    /// <summary>
    /// Parent object for every rune sprite, taken by name in InitBeforeCombat.
    /// </summary>
    private GameObject runes;
    /// <summary>
    /// Parent object for the board-cell status overlays created by AddSpecialStatusByIndex.
    /// </summary>
    private GameObject boardStatuss;
    /// <summary>
    /// Maps a board index to a Hashtable holding "sprite" (the cell overlay) and "specialStatus"
    /// (its bit mask). CheckSpecialStatus reads it, and InitRune and GameOver destroy its sprites
    /// before clearing it.
    /// </summary>
    private Dictionary<int, Hashtable> statusInChessboard = new Dictionary<int, Hashtable>();
    
    //棋盘左上角坐标x偏移
    private int startPosOffsetX = 143;
    //棋盘左上角坐标y偏移
    private int startPosOffsetY = 775;
    //单个棋子坐标x偏移
    private float posOffsetX = 76.5f;
    //单个棋子坐标y偏移
	private float posOffsetY = 76.5f;
	
	/// <summary>
	/// Maps a container name to an image id in the fight sprite collection. CreateRune and
	/// SetSkillSelect look images up here, so it must be filled before any rune is created.
	/// </summary>
	private Dictionary<string, string> runeContainer2Res = new Dictionary<string, string>();
	//棋子行数
    private int maxRuneRow;
    //棋子列数
	private int maxRuneColumn;
	
    //被选中的棋子
	private ShowRune curSelectRune;
	
	//棋子位置对应的棋子数组
	private ShowRune[] allRuner;
	
	/// <summary>
	/// Holds the only highlight sprite that marks the clicked rune. It is reparented to whichever
	/// rune is selected instead of being created per rune.
	/// </summary>
	private GameObject movePrefab;
	
	private U2DSprite curSelectRuneSprite;

    public static System.Random rand = new System.Random();

    /// <summary>
    /// The two arrow animations that PromptMoveRune shows. Only one of each exists, so showing a
    /// prompt on another rune moves it there.
    /// </summary>
    private U2DAnimatedSprite horizonMoveAni;
	private U2DAnimatedSprite verticalMoveAni;
	
	/// <summary>
	/// Uses Dictionary.Add, which throws on a duplicate key. It can therefore run once between
	/// Dispose calls; Dispose empties the map for the next run.
	/// </summary>
	public void InitRuneContainer2Res(){
		runeContainer2Res.Add("AttackAContainer", "00006");
		runeContainer2Res.Add("BlueContainer", "00077");
		runeContainer2Res.Add("GreenContainer", "00078");
		runeContainer2Res.Add("PinkContainer", "00005");
		runeContainer2Res.Add("PurpleContainer", "00080");
		runeContainer2Res.Add("RedContainer", "00081");
		
		runeContainer2Res.Add("SelectContainer", "00103");
		runeContainer2Res.Add("UniversalContainer", "00114");
		runeContainer2Res.Add("YellowContainer", "00079");
		
	}

    public override void Init()
    {
        base.Init();
    }
    
    /// <summary>
    /// Sets up one combat: the parent objects, board size from RuneMgr, the object pools, the
    /// shared selection sprite and prompt animations, and finally the container map. Rune creation
    /// depends on all of these being in place first.
    /// </summary>
    public void InitBeforeCombat(){
		 runes = U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("-Runes");
		 boardStatuss = U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("-ChessBoardStatus");
		 //棋子行数
		 maxRuneRow=U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetMaxRow();
		 //棋子列数
         maxRuneColumn = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetMaxColumn();
         // The pools have to exist before any tk2dx.CreateSprite call that names "Rune",
         // "SpecialStatusSprite", "ChessboardStatusSprite" or "BombMagic".
         CreateObjectPools();
        InitSelectRuneSprite();
        CreatePromptMoveAni();
     
		// Runs on every combat setup; it would throw on a second run unless Dispose has cleared
		// the map in between.
		InitRuneContainer2Res();

    }

    public override bool CanReInitialized
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Destroys the three long-lived sprites this manager owns and nulls them, so a repeated
    /// Dispose skips them.
    /// </summary>
    public override void Dispose()
    {
        if (null != horizonMoveAni)
        {
            tk2dx.DestroyObject(horizonMoveAni);
            horizonMoveAni = null;
        }

        if (null != verticalMoveAni)
        {
            tk2dx.DestroyObject(verticalMoveAni);
            verticalMoveAni = null;
        }

        if (null != curSelectRuneSprite)
        {
            tk2dx.DestroyObject(curSelectRuneSprite);
            curSelectRuneSprite = null;
        }

        // Emptying the map is what allows InitRuneContainer2Res to Add the same keys again on the
        // next InitBeforeCombat.
        runeContainer2Res.Clear();
        base.Dispose();
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a name not registered in
    /// InitRuneContainer2Res.
    /// </summary>
    public string GetImgNameByContainer(String containerName)
    {
        return this.runeContainer2Res[containerName];
    }

    /// <summary>
    /// Both arrow animations are created disabled at the origin with their loop already playing.
    /// They stay hidden until ShowHorizonPrompt or ShowVerticalPrompt parents one to a rune and
    /// enables it.
    /// </summary>
    public void CreatePromptMoveAni()
    {
        horizonMoveAni = tk2dx.CreateAnimatedSprite("horizonMoveAni");
        tk2dx.SetSpriteEnable(horizonMoveAni, false);
        tk2dx.SetSpritePosition(horizonMoveAni, Vector2.zero);
        horizonMoveAni.Library = tk2dx.FindSpriteAnimation("FightSpriteAnimation");
        horizonMoveAni.Play("HorizonPromptAni");
        horizonMoveAni.MakePixelPerfect();

        verticalMoveAni = tk2dx.CreateAnimatedSprite("verticalMoveAni");
        tk2dx.SetSpriteEnable(verticalMoveAni, false);
        tk2dx.SetSpritePosition(verticalMoveAni, Vector2.zero);
        verticalMoveAni.Library = tk2dx.FindSpriteAnimation("FightSpriteAnimation");
        verticalMoveAni.Play("VerticalPromptAni");
        verticalMoveAni.MakePixelPerfect();
    }

    /// <summary>
    /// The highlight is created without an image. StartSelectStateAction assigns the image and size
    /// the first time a rune is selected.
    /// </summary>
    private void InitSelectRuneSprite()
    {
        curSelectRuneSprite = (U2DSprite)tk2dx.CreateSprite("SelectRuneSprite", "curSelectRuneSprite");
        tk2dx.SetSpritePosition(curSelectRuneSprite, Vector2.zero);
        tk2dx.SetSpriteEnable(curSelectRuneSprite, false);
		
    }

	/// <summary>
	/// Returns null when the owner has no controller named "RuneAction" or when that controller is
	/// another type, because of the as-cast.
	/// </summary>
	private RuneAction Actions(IU2DController owner)
    {
        return owner.Controller("RuneAction") as RuneAction;
    }

    /// <summary>
    /// Callback queued by CreateRuneAction. CreateRune hides runes given a negative row, and this
    /// call makes the new rune visible again.
    /// </summary>
    public void AfterCreate(Hashtable table)
    {
        ShowRune rune=this.CreateRune(table);
        tk2dx.SetSpriteVisible(rune, true);
    }

    /// <summary>
    /// Callback that removes a rune. A missing id returns quietly after GetRune has logged a
    /// warning. The board slot at the rune's logicalPos is cleared before the sprite is destroyed,
    /// so allRuner never points at a destroyed rune.
    /// </summary>
    public void AfterDestroy(Hashtable table)
    {
        ShowRune rune = this.GetRune((int)table["id"]);
		if(rune == null)
		{
			return ;
		}
		int index = rune.logicalPos;
        allRuner[index] = null;
        rune.Destroy();
    }
     
    
    /// <summary>
    /// Callback for a finished move. Only the destination slot is written; the slot the rune left
    /// is changed only when another rune is written there or AfterDestroy clears it.
    /// </summary>
    public void AfterMove(Hashtable table)
    {
        ShowRune rune = GetRune((int)table["id"]);
        int index = (int)table["ToIndex"];
        rune.logicalPos = index;
        this.allRuner[index] = rune;
    }

    /// <summary>
    /// Unlike AfterMove, this takes the ShowRune object itself from "changeRune" and does not look
    /// it up by id. DoSwitch queues two of these calls that write each other's slots.
    /// </summary>
    public void AfterSwitch(Hashtable table)
    {
        ShowRune rune = (ShowRune)table["changeRune"];

        int index = (int)table["ToIndex"];

        rune.logicalPos = index;

        this.allRuner[index] = rune;
    }

    /// <summary>
    /// Decides whether a rune may be moved. Its own status bits are merged with the status of the
    /// board cell under it. The first blocking bit found, checked from 4 up to 512, shows a
    /// one-second prompt and returns false. Bits 1, 2 and 1024 never block.
    /// </summary>
    private bool CheckSpecialStatus(ShowRune rune)
    {
        bool result = true;
        string prompt = string.Empty;
        int specialStatus = rune.specialStatus;
        int logicalPos = rune.logicalPos;
        if (this.statusInChessboard.ContainsKey(logicalPos))
        {
            Hashtable infoInch =this.statusInChessboard[logicalPos];
            int specialStatusInch=(int)infoInch["specialStatus"];
            // Example: a rune with status 8 on a cell with status 16 gives 8 | 16 = 24. The ice
            // check (8) runs before the copper-chain check (16), so the ice prompt is shown.
            specialStatus = specialStatus | specialStatusInch;
        }
        if ((specialStatus & 4) == 4)
        {
			prompt = "石块无法移动";
			result = false;
		}
		else if ((specialStatus & 8) == 8)
		{
			prompt = "冰块无法移动";
			result = false;
		}
		else if ((specialStatus & 16) == 16)
		{
			prompt = "铜锁链无法移动";
			result = false;
		}
		else if ((specialStatus & 32) == 32)
		{
			prompt = "银锁链无法移动";
			result = false;
		}
		else if ((specialStatus & 64) == 64)
		{
			prompt = "金锁链无法移动";
			result = false;
		}
		else if ((specialStatus & 128) == 128)
		{
			prompt = "渔网无法移动";
			result = false;
		}
		else if ((specialStatus & 256) == 256)
		{
			prompt = "云雾无法移动";
			result = false;
		}
		else if ((specialStatus & 512) == 512)
		{
			prompt = "爬山虎无法移动";
			result = false;
		}
		else
		{
			result = true;
		}
		if (!result)
		{
			GlobalFunction.Prompt(prompt, 1);
		}
		return result;
	}

    /// <summary>
    /// Removes the skill-selection markers from the runes at the indexes SkillMgr is waiting on,
    /// then empties SkillMgr's wait list. An empty list returns before ClearWaitIds is called.
    /// </summary>
    public void ClearSelectRunes()
    {
        List<int> waitRuneIndexes = U2D.DesignPattern.Singleton<SkillMgr>.Instance.GetWaitRuneIndexs();

        if (waitRuneIndexes.Count == 0)
        {
            return;
        }

        foreach (int index in waitRuneIndexes)
        {
            // Empty slots are skipped, because a waiting index can point at a cell whose rune has
            // since been destroyed.
            ShowRune rune = this.allRuner[index];
			if(rune == null)
			{
				continue;
			}
			if (null != rune.selectSprite)
            {
				tk2dx.DestroyObject(rune.selectSprite);
				rune.selectSprite = null;
			}
		}
		U2D.DesignPattern.Singleton<SkillMgr>.Instance.ClearWaitIds();
	}

    /// <summary>
    /// Pre-builds the pools that CreateRune, the overlay methods and CreateBombMagic draw from. The
    /// two numbers are passed through to PreFabricate for each pool.
    /// </summary>
    private void CreateObjectPools()
    {
		tk2dx.PreFabricate<ShowRune>("Rune", 100, 100);
		tk2dx.PreFabricate<U2DSprite>("SpecialStatusSprite", 50, 50);
		tk2dx.PreFabricate<U2DSprite>("ChessboardStatusSprite", 50, 50);
		tk2dx.PreFabricate<U2DSprite>("tk2dRuneMove", 30, 30);
        tk2dx.PreFabricate<U2DAnimatedSprite>("BombMagic", 15, 15);
    }
     
    /// <summary>
    /// 创建一个棋子
    /// </summary>
    private ShowRune CreateRune(int x, int y, int gameId, int classId,String containerName)
    {
        // Pulls a rune from the pool, gives it the container's image, and scales it so neither
        // image side goes above 72. It then sets the position from the board coordinates, attaches
        // a RuneAction controller, copies ids, polar and rune type, and adds a bomb animation for
        // attack runes.
        ShowRune rune = tk2dx.CreateSprite<ShowRune>("Rune");
        tk2dx.SpriteChildOf(runes, rune);
        String resId = runeContainer2Res[containerName];

        U2DSpriteCollectionData collectionData = GlobalFunction.GetFightCollectionData();
        Vector2 spriteImageSize = collectionData.GetSpriteImageSize(resId);
        Vector2 spriteSize = collectionData.GetSpriteSize(resId);
        rune.SetSprite(collectionData, resId);
        // Scales only when the image side is larger than 72. Example: an image 90 wide with sprite
        // size 90 gives 72 / 90 * 90 = 72; an image 60 wide keeps its size.
        spriteSize.x = Mathf.Min(spriteImageSize.x, 72f) / spriteImageSize.x * spriteSize.x;
        spriteSize.y = Mathf.Min(spriteImageSize.y, 72f) / spriteImageSize.y * spriteSize.y;
        tk2dx.SetSpriteSize(rune, spriteSize);
        rune.classId = classId;

        // Board x grows right and board y grows downward on screen. Example with startPos (143,
        // 775): x = 2, y = 3 gives (143 + 153, 775 - 229.5) = (296, 545.5).
        tk2dx.SetSpritePosition(rune, new Vector2(startPos.x + x * posOffsetX, startPos.y - y * posOffsetY));

        rune.AddController(new RuneAction());
        rune.gameId = gameId;

        rune.polar = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetRunePolarByClassId(classId);

        rune.runeType = U2D.DesignPattern.Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<RuneData>(classId).RuneType;

        if ("attack" == rune.polar)
        {
            this.CreateBombMagic(rune);
        }
        // Only coordinates on the board get a logicalPos. A negative row or column means the rune
        // waits above or beside the board and is hidden, so callers such as InitRune and
        // AfterCreate set its position or visibility themselves.
        if(x >=0 && y>=0)
        {
            rune.logicalPos = U2D.DesignPattern.Singleton<RuneMgr>.Instance.BuildIndex(x, y);
        }
        else
        {
            tk2dx.SetSpriteVisible(rune, false);
        }

        return rune;
    }

    /// <summary>
    /// 创建一个棋子
    /// </summary>
    /// <param name="table">x:棋子横坐标，在棋盘上的位置，y:棋子纵坐标，在棋盘上的位置，id:棋子的游戏内id，classId:棋子的类型Id</param>
    private ShowRune CreateRune(Hashtable table)
    {
        // The table values are unboxed with casts, so "x", "y", "id" and "classId" must hold boxed
        // ints and "containerName" a string. Any other type throws InvalidCastException.
        return this.CreateRune((int)table["x"], (int)table["y"], (int)table["id"], (int)table["classId"], (String)table["containerName"]);
  }

    /// <summary>
    /// Adds a looping "bombing" animation as a child of the rune, offset (3, -5) with depth -0.5
    /// relative to it. The animation is kept in bombSprite on the rune.
    /// </summary>
    private void CreateBombMagic(ShowRune sprite)
    {
        U2DAnimatedSprite s = tk2dx.CreateAnimatedSprite("BombMagic");
        tk2dx.SpriteChildOf(sprite, s);
        s.Library = tk2dx.FindSpriteAnimation("FightSpriteAnimation");
        s.Play("bombing");
        tk2dx.SetSpritePosition(s, new Vector2(3, -5));
        tk2dx.SetSpriteDepth(s, -0.5f);
        s.MakePixelPerfect();
        sprite.bombSprite = s;
    }

    /// <summary>
    /// Queues creation of new runes column by column, in one parallel group keyed by rune id. Each
    /// column's runes are stacked above the board at rows -1, -2, -3 and so on, so the first rune
    /// in a list sits nearest the board.
    /// </summary>
    public void CreateRuneAction(Dictionary<int, List<Rune>> createRuneByX)
    {
        ParSequence parSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();

        foreach (int column in createRuneByX.Keys)
        {
            List<Rune> runes = createRuneByX[column];
            int row = -1;//在第-1行创建棋子
            foreach (Rune rune in runes)
            {
                
                Hashtable table = new Hashtable();
                table["classId"] = rune.classId;
                table["id"] = rune.id;
                table["x"] = column;
                table["y"] = row;
                table["containerName"] = rune.containerName;

                parSeq.Add(rune.id, new ActionChangeData(this.AfterCreate, table));

                row--;//创建多个棋子时向上排列
            }
        }
    }

    /// <summary>
    /// Drops the current selection. StopSelectStateAction itself checks curSelectRune, so it has to
    /// run before the field is set to null or the highlight would stay on screen.
    /// </summary>
    public void DealWithOverTime()
    {
        if (null == this.curSelectRune)
        {
            return;
        }

        this.StopSelectStateAction();
        this.curSelectRune = null;
    }

    /// <summary>
    /// Does the same as DealWithOverTime; the table argument is not read.
    /// </summary>
    public void RefreshAfterUseSkill(Hashtable table)
    {
        if (null == this.curSelectRune)
        {
            return;
        }

        this.StopSelectStateAction();
        this.curSelectRune = null;
    }

    /// <summary>
    /// Does the same as DealWithOverTime for item use.
    /// </summary>
    public void DealWithUseItem()
    {
        if (null == this.curSelectRune)
        {
            return;
        }

        this.StopSelectStateAction();
        this.curSelectRune = null;
    }

    /// <summary>
    /// Maps polar names to a slot number: Metal 0, Wood 1, Water 2, Fire 3, Earth 4, universal 7.
    /// An attack polar gives 6 for "attack_A", 5 for "attack_B" and 0 for any other type. Unknown
    /// polars also give 0, so 0 cannot tell Metal apart from an unrecognised name.
    /// </summary>
    public int GetPolarIndex(string polar,string runeType)
    {
        switch (polar)
        {
            case "Metal":
                return 0;
            case "Wood":
                return 1;
            case "Water":
                return 2;
            case "Fire":
                return 3;
            case "Earth":
                return 4;
            case "attack":
                if ("attack_A" == runeType)
                {
                    return 6;
                }
                else if ("attack_B" == runeType)
                { 
                    return 5;
                }
                else
                {
                    return 0;
                }
            case "universal":
                return 7;
            default: 
                return 0;
        }
    }

    /// <summary>
    /// Builds the animation groups for one destroy step. Five-rune entries get a special move or
    /// skill effect, every other destroyed rune gets a hide and bomb effect, and each gets a board
    /// callback. The step also adds sounds, a combo counter and an optional four-rune tip. All data
    /// comes from sendMap; only "destroyRuneByIndex" is required.
    /// </summary>
    public void DestroyRune(Hashtable sendMap)
    {
        // The id table is copied so the removals below for five-rune entries do not change the
        // caller's table.
        Hashtable willDestroyIds = new Hashtable((Hashtable)sendMap["destroyRuneByIndex"]);
        List<AddPolarInfo> angerList = null;
        if (sendMap.ContainsKey("angerMap"))
        {
            angerList = sendMap["angerMap"] as List<AddPolarInfo>;
        }
        Dictionary<int, Hashtable> rune5Lis = null;
        if (sendMap.ContainsKey("fiveRuneMoveDict"))
        {
            rune5Lis = sendMap["fiveRuneMoveDict"] as Dictionary<int, Hashtable>;
        }
        // Defaults to 1 when the sender gives no combo index, and is passed unchanged to every
        // MoveAni.
        int comboIndex=1;
        if (sendMap.ContainsKey("comboIndex"))
        {
            comboIndex = (int)sendMap["comboIndex"];
        }
        
        // The groups are opened in this order: main, optional guide, sound, destroy, move, combo.
        // Actions are added to them by key below.
        ParSequence parSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        // In COMBAT_TYPE_G2 combats a guide step is inserted, using GuideCombat2TotalPlarSeq as
        // the action and FinishGuideCombat2TotalPlarSeq as its completion test.
        if (NeedGuideTotalPolar())
        {
            ParSequence guidParSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
            guidParSeq.Add(-1, new ActionGuide(this.GuideCombat2TotalPlarSeq, null, this.FinishGuideCombat2TotalPlarSeq, null));
        }

        ParSequence soundParSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();

        ParSequence destroyParSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();

		ParSequence moveParSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();//将进行移动和被摧毁的棋子

        ParSequence comboParSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        
        BaseCombatRoom room = U2D.DesignPattern.Singleton<CombatRoomMgr>.Instance.GetRoom();

        if (rune5Lis != null && rune5Lis.Count > 0)
        {
            // Key base for five-rune entries. The first entry uses keys 2000 and 2001 in the main
            // group, the next 2001 and 2002, and so on as count goes up by one.
            int count = 1000;
            foreach (int id in rune5Lis.Keys)
            {
                // A rune handled as a five-rune entry is taken out of the normal destroy list so
                // it does not also get the hide and bomb effects below.
                if (willDestroyIds.ContainsKey(id))
                {
                    willDestroyIds.Remove(id);
                }
                Hashtable dataHash = rune5Lis[id];
                //id:假棋子的Id
                //dis:假棋子的移动距离
                //dir:假棋子的移动方向
                string actionTreeName = "moveActionTree";
                if (dataHash.ContainsKey("dis"))
                {
                    int mvId = (int)dataHash["id"];
                    
                    Hashtable table = new Hashtable();
                    table["id"] = mvId;
                     
                    List<Hashtable> actionTreeList = new List<Hashtable>();
                    // Example: dir 1 and dis 3 give the action "MoveLeft3" in a tree named
                    // "moveActionTree". A diagonal direction ignores dis.
                    actionTreeList.Add(buildActionTree(actionTreeName, GetMoveActionByDirAndDistance((int)dataHash["dir"], (int)dataHash["dis"]), 0.2f));
                    table["actionTreeList"] = actionTreeList;

                    parSeq.Add(count+1000, new ActionChangeData(this.AddActionDynamic, table));

                    parSeq.Add(count+1001, new MoveAni(U2D.DesignPattern.Singleton<CombatRoomMgr>.Instance.IsMyRound(), mvId, GetDestroyRunePolar(angerList, mvId), comboIndex));

                    destroyParSeq.Add(count+1000, new ActionRuneSpriteId(mvId, actionTreeName));
                    Hashtable para = new Hashtable();
                    para["id"] = mvId; 

                    destroyParSeq.Add(count+1000, new ActionChangeData(this.HideRune, para));

                    Hashtable para2 = new Hashtable();
                    para2["id"] = mvId;
                    moveParSeq.Add(mvId, new ActionChangeData(this.AfterDestroy, para2));
                }
                else
                {
                    // Entries without "dis" play a skill effect on the rune and then swap it for
                    // the rune stored in "createRune" through AfterChangeRune.
                    int mvId = (int)dataHash["id"];
                   
                    parSeq.Add(count + 1000, new MoveAni(U2D.DesignPattern.Singleton<CombatRoomMgr>.Instance.IsMyRound(), mvId, GetDestroyRunePolar(angerList, mvId), comboIndex));
                    
                    Hashtable para = new Hashtable();

                    para = new Hashtable();
                    para.Add("pos", 3);
                    para.Add("name", "hongtianlei");
                    para.Add("runeId",mvId);
					// The effect's hit and attack ids come from the room's combat player and
					// combat monster.
					para.Add("hitId", room.GetCombatPlayer().Id);
					para.Add("attackId", room.GetCombatMonster().Id);
					destroyParSeq.Add(count + 1000, new SkillAction(para));

                    Rune newRune = (Rune)dataHash["createRune"];

                    Hashtable table = new Hashtable();
                    table["destroyId"] = mvId;
                    table["id"] = newRune.id;
                    // The dictionary key is used here as a board index, and GetX and GetY give the
                    // cell where the replacement rune is created.
                    table["x"] = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetX(id);
                    table["y"] = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetY(id);
                    table["classId"] = newRune.classId;
                    table["containerName"] = newRune.containerName;

                    moveParSeq.Add(mvId, new ActionChangeData(this.AfterChangeRune, table));
                }
                count++;
            }
            parSeq.Add(-1, new ActionSound("anger-move"));
        }

        // Each normally destroyed rune gets key n for hiding and key n + 1000 for its bomb
        // effects, counting n from 0 in table order.
        int time = 0;
        foreach (DictionaryEntry deTemp in willDestroyIds)
        {
            // The table values are used as rune ids: the same value goes to the sprite actions and
            // to AfterDestroy, which looks it up with GetRune.
            int index = (int)deTemp.Value;
            parSeq.Add(time, new ActionRuneSpriteId(index, "Hide"));
            parSeq.Add(time + 1000, new BombAni(index, 0, 0.3f, 0f, -1));
            destroyParSeq.Add(time + 1000, new BombAni(index, 1, 0.3f, 0f, -1));
            // The MoveAni effect is added only when an angerMap with at least one entry was sent.
            // GetDestroyRunePolar chooses its polar.
            if (null != angerList && angerList.Count > 0)
            {
                destroyParSeq.Add(time + 1001, new MoveAni(U2D.DesignPattern.Singleton<CombatRoomMgr>.Instance.IsMyRound(), index, GetDestroyRunePolar(angerList, index), comboIndex));
            }

            Hashtable para = new Hashtable();
            para["id"] = index;
            moveParSeq.Add(index, new ActionChangeData(this.AfterDestroy, para));
            time++;
        }

		// The destroy sound and "anger-move" are added only when at least one ordinary rune is
		// destroyed.
		if (willDestroyIds.Count > 0)
		{
			soundParSeq.Add(0, new ActionRuneSound(willDestroyIds));
			destroyParSeq.Add(-1, new ActionSound("anger-move"));

        }

        // The combo count is read from the character that owns the room's current id. Its parent
        // has to be a SgmrzCombatCharacter.
        U2D.Model.Feature.Common.PId curObject = (U2D.Model.Feature.Common.PId)U2D.DesignPattern.Singleton<U2D.Mgrs.IdMgr>.Instance.GetObjectById(room.GetCurId());
        SgmrzCombatCharacter combatCharacter = curObject.GetParents<SgmrzCombatCharacter>();
        if (combatCharacter.getComboCount() > 1)
        {
            comboParSeq.Add(0, new ComboSprite(combatCharacter.getComboCount().ToString(), new Vector2(602f, 316f), "00115", "Water", new Vector2(63f, 93f), "ComboShow", true));
            // The sound suffix is count - 1, capped at 5. Example: a combo of 2 plays
            // "multi-hit1", and a combo of 6 or 9 plays "multi-hit5".
            comboParSeq.Add(1, new ActionSound("multi-hit" + (combatCharacter.getComboCount() > 6 ? 5 : combatCharacter.getComboCount() - 1)));
        }

        // When "fourRuneTips" is present and its "tipAddRound" is true, SingleSprite adds its
        // combo effects to the destroy group and to a newly opened group. "num" and angerList are
        // passed along.
        Hashtable tipFourHash = null;
        if (sendMap.ContainsKey("fourRuneTips"))
        { 
            tipFourHash = sendMap["fourRuneTips"] as Hashtable;
            if ((bool)tipFourHash["tipAddRound"])
            {
				ParSequence tempP = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
				SingleSprite.Instance.ComboDestroyAni((bool)tipFourHash["tipAddRound"], (int)tipFourHash["num"], angerList, destroyParSeq, tempP);
            }
           
        }
    }

    /// <summary>
    /// Hides a rune without destroying it or touching allRuner. An unknown id returns after
    /// GetRune's warning.
    /// </summary>
    private void HideRune(Hashtable table)
    {
        ShowRune rune = this.GetRune((int)table["id"]);
        if (rune == null)
        {
            return;
        }

        rune.visible = false;
    }
       
    /// <summary>
    /// Guide action used by DestroyRune; it asks GuideCombat2Mgr to show the total-polar tips.
    /// </summary>
    private void GuideCombat2TotalPlarSeq(Hashtable table)
    {
        U2D.DesignPattern.Singleton<GuideCombat2Mgr>.Instance.Gc2TryTotalPolarTips();
    }
    
    /// <summary>
    /// Completion test for the same guide step; it reports whether GuideCombat2Mgr has finished the
    /// total-polar guide.
    /// </summary>
    private bool FinishGuideCombat2TotalPlarSeq(Hashtable table)
    {
        return U2D.DesignPattern.Singleton<GuideCombat2Mgr>.Instance.IsFinsihGuideTotalPolar();
    }

    private bool NeedGuideTotalPolar()
    {
        BaseCombatRoom room = U2D.DesignPattern.Singleton<CombatRoomMgr>.Instance.GetRoom();
        if (room.GetCombatType() == GlobalConst.COMBAT_TYPE_G2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the polar of the first AddPolarInfo whose runeList holds the id, or an empty string
    /// when the list is null or no entry matches.
    /// </summary>
    private string GetDestroyRunePolar(List<AddPolarInfo> addPolorList, int runeId)
    {
        if (null == addPolorList)
        {
            return string.Empty;
        }
        foreach (AddPolarInfo addP in addPolorList)
        {
            if (addP.runeList.Contains(runeId))
            {
                return addP.polar;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Animates a swap of two runes found by id. On success each rune moves toward the other's
    /// cell, AfterSwitch writes them into each other's slots and the selection is cleared. On
    /// failure each rune plays the other's direction tree, both keep their own slots, and
    /// SingleSprite shows the illegal-move effect.
    /// </summary>
    public void DoSwitch(int id1, int id2, bool success)
    {
        ShowRune rune1 = this.GetRune(id1);
        ShowRune rune2 = this.GetRune(id2);
        int index1 = rune1.logicalPos;
        int index2 = rune2.logicalPos;
		ParSequence playSoundParSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        ParSequence soundParSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        // actionTree is the move from rune1's cell toward rune2's cell and actionTree1 is the
        // opposite move. Example: rune1 at (2,3) and rune2 at (2,4) give directions 3 and 0, so
        // "RuneMoveBottomTree" and "RuneMoveTopTree".
        string actionTree = this.GetMoveActionTreeByDir(this.GetMoveDirByIndex(index1, index2));
        string actionTree1 = this.GetMoveActionTreeByDir(this.GetMoveDirByIndex(index2, index1));
        if (success)
        {
            soundParSeq.Add(rune1.gameId, new ActionSprite(rune1, actionTree));
            soundParSeq.Add(rune2.gameId, new ActionSprite(rune2, actionTree1));

            ParSequence changeDataSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();

            Hashtable info = new Hashtable();
            info["changeRune"] = rune1;
            info["ToIndex"] = index2;
            changeDataSeq.Add(rune1.gameId, new ActionChangeData(this.AfterSwitch, info));

            info = new Hashtable();
            info["changeRune"] = rune2;
            info["ToIndex"] = index1;
            changeDataSeq.Add(rune2.gameId, new ActionChangeData(this.AfterSwitch, info));

            // The swap sound is "move-bomb-rune" when either rune has the attack polar, and
            // "move-rune" otherwise.
            playSoundParSeq.Add(-1, new ActionSound("attack" == rune1.polar || "attack" == rune2.polar ? "move-bomb-rune" : "move-rune"));

            this.curSelectRune = null;
        }
        else
        {
            ParSequence failAction = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
            failAction.Add(rune1.gameId, new ActionSprite(rune1, actionTree1));
            failAction.Add(rune2.gameId, new ActionSprite(rune2, actionTree));

            ParSequence changeDataSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();

            Hashtable info = new Hashtable();
            info["changeRune"] = rune1;
            info["ToIndex"] = index1;
            changeDataSeq.Add(rune1.gameId, new ActionChangeData(this.AfterSwitch, info));

            info = new Hashtable();
            info["changeRune"] = rune2;
            info["ToIndex"] = index2;
            changeDataSeq.Add(rune2.gameId, new ActionChangeData(this.AfterSwitch, info));

            SingleSprite.Instance.IllegalMove();
        }
    }
    /// <summary>
    /// The value stored under "invalid" is passed on as DoSwitch's success flag.
    /// </summary>
    public void DoSwitchEx(Hashtable param)
    {
        this.DoSwitch((int)param["id1"], (int)param["id2"], (bool)param["invalid"]);
    }

    /// <summary>
    /// Returns a direction code for a move between neighbouring cells: 0 top, 1 left, 2 right, 3
    /// bottom, 4 top-left, 5 top-right, 6 bottom-left, 7 bottom-right. Board y grows downward.
    /// Example: (2,3) to (3,4) has y1 = y2 - 1 and x1 = x2 - 1, so it returns 7. Any other pair,
    /// the same cell included, gives -1.
    /// </summary>
    public int GetMoveDirByIndex(int fromIndex, int toIndex)
    {
        int y1 = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetY(fromIndex);
        int y2 = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetY(toIndex);
        int x1 = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetX(fromIndex);
        int x2 = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetX(toIndex);
        if (y1 == y2)
        {
            if (x1 == (x2 - 1))
            {
                return 2;
            }

            if (x1 == (x2 + 1))
            {
                return 1;
            }
        }
        else if (y1 == (y2 - 1))
        {
            if (x1 == (x2 - 1))
            {
                return 7;
            }

            if (x1 == (x2 + 1))
            {
                return 6;
            }

            if (x1 == x2)
            {
                return 3;
            }
        }
        else if (y1 == (y2 + 1))
        {
            if (x1 == (x2 - 1))
            {
                return 5;
            }

            if (x1 == (x2 + 1))
            {
                return 4;
            }

            if (x1 == x2)
            {
                return 0;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns one container name for each status bit that is set, in bit order. Example: 12 gives
    /// ["StoneContainer", "IceContainer"]. 0 returns null instead of an empty list, and bits above
    /// 1024 are ignored.
    /// </summary>
    public List<string> GetContainerName(int stauts)
    {
        if (stauts == 0)
        {
            return null;
        }

        List<string> containerNames = new List<string>();
        if ((stauts & 1) == 1)
        {
            containerNames.Add("BombContainer");
        }
        if ((stauts & 2) == 2)
        {
            containerNames.Add("LaserContainer");
        }
        if ((stauts & 4) == 4)
        {
            containerNames.Add("StoneContainer");
        }
        if ((stauts & 8) == 8)
        {
            containerNames.Add("IceContainer");
        }
        if ((stauts & 16) == 16)
        {
            containerNames.Add("CopperChainContainer");
        }
        if ((stauts & 32) == 32)
        {
            containerNames.Add("SilverChainContainer");
        }
        if ((stauts & 64) == 64)
        {
            containerNames.Add("GoldenChainContainer");
        }
        if ((stauts & 128) == 128)
        {
            containerNames.Add("NetsContainer");
        }
        if ((stauts & 256) == 256)
        {
            containerNames.Add("MistContainer");
        }
        if ((stauts & 512) == 512)
        {
            containerNames.Add("TigerContainer");
        }
        if ((stauts & 1024) == 1024)
        {
            containerNames.Add("UniversalContainer");
        }

        return containerNames;
    }

    /// <summary>
    /// Returns the name for the lowest set bit only. Example: 12 gives "StoneContainer". No known
    /// bit gives an empty string.
    /// </summary>
    public string GetContainerNameEx(int stauts)
    {
        if ((stauts & 1) == 1)
        {
            return "BombContainer";
        }
        if ((stauts & 2) == 2)
        {
            return "LaserContainer";
        }
        if ((stauts & 4) == 4)
        {
            return "StoneContainer";
        }
        if ((stauts & 8) == 8)
        {
            return "IceContainer";
        }
        if ((stauts & 16) == 16)
        {
            return "CopperChainContainer";
        }
        if ((stauts & 32) == 32)
        {
            return "SilverChainContainer";
        }
        if ((stauts & 64) == 64)
        {
            return "GoldenChainContainer";
        }
        if ((stauts & 128) == 128)
        {
            return "NetsContainer";
        }
        if ((stauts & 256) == 256)
        {
            return "MistContainer";
        }
        if ((stauts & 512) == 512)
        {
            return "TigerContainer";
        }
        if ((stauts & 1024) == 1024)
        {
            return "UniversalContainer";
        }

        return string.Empty;
    }

    /// <summary>
    /// Converts a GetMoveDirByIndex code into the name of a single-cell move tree. -1 or any
    /// unknown code gives an empty string.
    /// </summary>
    public string GetMoveActionTreeByDir(int dir)
    {
        switch (dir)
        {
            case 4: return "RuneMoveTopLeftTree";
            case 0: return "RuneMoveTopTree";
            case 5: return "RuneMoveTopRightTree";
            case 1: return "RuneMoveLeftTree";
            case 2: return "RuneMoveRightTree";
            case 6: return "RuneMoveBottomLeftTree";
            case 3: return "RuneMoveBottomTree";
            case 7: return "RuneMoveBottomRightTree";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Same direction codes as GetMoveActionTreeByDir, but returns plain action names without
    /// distance.
    /// </summary>
    public string GetMoveActionByDir(int dir)
    {
        switch (dir)
        {
            case 4: return "MoveTopLeft";
            case 0: return "MoveTop";
            case 5: return "MoveTopRight";
            case 1: return "MoveLeft";
            case 2: return "MoveRight";
            case 6: return "MoveBottomLeft";
            case 3: return "MoveBottom";
            case 7: return "MoveBottomRight";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Adds the "BounceOutEx" suffix to the distance action. Example: (3, 8) gives
    /// "MoveBottom8BounceOutEx". When the distance is out of range the result is only the suffix.
    /// </summary>
    public string GetMoveActionByDirAndDistanceWithSpring(int dir, int dis)
    {
        return this.GetMoveActionByDirAndDistance(dir, dis) + "BounceOutEx";
    }

    /// <summary>
    /// For straight directions the distance from 1 to 8 is appended, so (3, 2) gives "MoveBottom2".
    /// Any other distance gives an empty string.
    /// </summary>
    public string GetMoveActionByDirAndDistance(int dir, int dis)
    {
        string actionStr = string.Empty;

        if (dir == 3)
        {
            actionStr = "MoveBottom";
        }
        else if (dir == 0)
        {
            actionStr = "MoveTop";
        }
        else if (dir == 1)
        {
            actionStr = "MoveLeft";
        }
        else if (dir == 2)
        {
            actionStr = "MoveRight";
        }
        else
        {
            // Diagonal and unknown directions fall through to the plain name and ignore the
            // distance, so (7, 3) gives "MoveBottomRight".
            return this.GetMoveActionByDir(dir);
        }

        switch (dis)
        {
            case 1: return actionStr + "1";
            case 2: return actionStr + "2";
            case 3: return actionStr + "3";
            case 4: return actionStr + "4";
            case 5: return actionStr + "5";
            case 6: return actionStr + "6";
            case 7: return actionStr + "7";
            case 8: return actionStr + "8";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Reverses GetMoveDirByIndex: it shifts the cell one step in the given direction and rebuilds
    /// the index. An unknown direction rebuilds the starting cell. Cells off the board are left to
    /// BuildIndex.
    /// </summary>
    public int GetIndexByMoveDir(int fromIndex, int dir)
    {
        int x = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetX(fromIndex);
        int y = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetY(fromIndex);
        switch (dir)
        {
            case 4: x = x - 1; y = y - 1; break;
            case 0: y = y - 1; break;
            case 5: x = x + 1; y = y - 1; break;
            case 1: x = x - 1; break;
            case 2: x = x + 1; break;
            case 6: x = x - 1; y = y + 1; break;
            case 3: y = y + 1; break;
            case 7: x = x + 1; y = y + 1; break;
            default: break;
        }
		
        return U2D.DesignPattern.Singleton<RuneMgr>.Instance.BuildIndex(x, y);
    }

    /// <summary>
    /// Chooses a straight downward drop tree from the row difference. Example: rows 2 to 5 give
    /// "RuneMoveBottom3Tree". A difference outside 1 to 9, including upward moves, gives an empty
    /// string.
    /// </summary>
    public string GetMoveActionByIndex(int fromIndex,int toIndex)
    {
        int fy=U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetY(fromIndex);
        int ty=U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetY(toIndex);
        // When both indexes are equal, the start row counts as -1, just above the board. A rune
        // landing at row 0 then gives "RuneMoveBottom1Tree".
        if(fromIndex==toIndex){
            fy=-1;
        }
        int dis=ty-fy;
        switch(dis){
            case  1: return "RuneMoveBottom1Tree";
            case  2: return "RuneMoveBottom2Tree";
            case  3: return "RuneMoveBottom3Tree";
            case  4: return "RuneMoveBottom4Tree";
            case  5: return "RuneMoveBottom5Tree";
            case  6: return "RuneMoveBottom6Tree";
            case  7: return "RuneMoveBottom7Tree";
            case  8: return "RuneMoveBottom8Tree";
            case  9: return "RuneMoveBottom9Tree";
            default: return string.Empty; 
        }
    }
  
    /// <summary>
    /// Finds a rune by its game id through CustomRune and logs a warning when none is found.
    /// Callers have to handle the null.
    /// </summary>
    private ShowRune GetRune(int id)
        {
        ShowRune tempRune = (ShowRune)CustomRune.GetCustomRune(id);
        if (null == tempRune)
        {
            U2D.DesignPattern.Singleton<U2D.Mgrs.Log.LogManager>.Instance.LogWarning(this.ToString() + ":Find null ShowRune by Id" + id);
        }
        return tempRune;
    }

    /// <summary>
    /// Queues every rune still on the board to drop eight rows with a bounce-out, using
    /// getDurationWhenDown2(8), about 1.008 s. AfterDestroy then removes each rune, so a new board
    /// can fall in behind them.
    /// </summary>
    private void RemoveRunesWhenNoSwitch()
    {
        ParSequence changeDataSqe = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        ParSequence actionSqe = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        ParSequence afterActionSqe = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        string actionTreeName = "moveActionTree";

        for (int index = 0; index < this.allRuner.Length; index++)
        {
            ShowRune rune = this.allRuner[index];
            if(rune == null)
            {
                continue;
            }
            int id = rune.gameId;
            Hashtable changeDataTable = new Hashtable();
            changeDataTable["id"] = id;

            List<Hashtable> actionTreeList = new List<Hashtable>();
            actionTreeList.Add(this.buildActionTree(actionTreeName, "MoveBottom8BounceOutEx", this.getDurationWhenDown2(8)));
            changeDataTable["actionTreeList"] = actionTreeList;

            changeDataSqe.Add(id, new ActionChangeData(this.AddActionDynamic, changeDataTable));
            actionSqe.Add(id, new ActionRuneSpriteId(id, actionTreeName));

            Hashtable destroyTable = new Hashtable();
            destroyTable["id"] = id;
            destroyTable["ToIndex"] = -1;
            afterActionSqe.Add(id, new ActionChangeData(this.AfterDestroy, destroyTable));
        }
    }

    /// <summary>
    /// Rebuilds the whole board from a list of rune tables holding x, y, id, classId and
    /// containerName. Old runes drop away, old cell overlays and the selection are cleared, and
    /// each new rune is created above the board and queued to fall into place and bounce. An empty
    /// list leaves the current board untouched.
    /// </summary>
    public void InitRune(List<Hashtable> initDataList)
    {
        if (initDataList.Count == 0)
        {
            return;
        }

        // The old board is removed only when the array holds slots.
        if (allRuner!=null && allRuner.Length>0)
        {
            this.RemoveRunesWhenNoSwitch();
        }

        // Overlay sprites are destroyed while the map is enumerated, and the map is cleared only
        // after the loop, because changing a Dictionary during foreach throws.
        foreach (int index in statusInChessboard.Keys)
        {
            Hashtable infoInch = new Hashtable();
            infoInch = statusInChessboard[index];
            tk2dx.DestroyObject((U2DSprite)infoInch["sprite"]);
        }

        statusInChessboard.Clear();
        this.curSelectRune = null;

        this.startPos = new Vector2(this.startPosOffsetX, this.startPosOffsetY);

        // The array is allocated once, with rows times columns slots, and reused by later InitRune
        // calls.
        if (null == this.allRuner)
        {
            this.allRuner = new ShowRune[this.maxRuneRow * this.maxRuneColumn];
        }
        
        ParSequence changeDataSqe = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        ParSequence actionSqe = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        ParSequence afterActionSqe = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();

        // These three tree tables are shared by every rune in the batch; AddActionDynamic only
        // reads them. The fall covers a fixed eight cells over getDurationWhenDown1(8), about
        // 0.908 s.
        Hashtable actionTree = this.buildActionTree("moveActionTree", "MoveBottom8", this.getDurationWhenDown1(8));
        Hashtable topActionTree = this.buildActionTree("upActionTree", "MoveTopBounce", 0.01f);
        Hashtable bottomActionTree = this.buildActionTree("downActionTree", "MoveBottomBounce", 0.01f);

        foreach (Hashtable initData in initDataList)
        {
            int x = (int)initData["x"];
            int y = (int)initData["y"];
            int runeId = (int)initData["id"];
            int classId = (int)initData["classId"];
            string conatinerName = (string)initData["containerName"];
            int indexOld = U2D.DesignPattern.Singleton<RuneMgr>.Instance.BuildIndex(x, y);
            // Each rune starts maxRuneRow rows above its final row. Its sprite is created hidden
            // off the board and shown again just below.
            int testY = y - this.maxRuneRow;
            Hashtable changeDataTable = new Hashtable();
            ShowRune r = this.CreateRune(x,testY , runeId, classId, conatinerName);
            // logicalPos is set to the final cell now, because CreateRune skipped it for the
            // negative start row.
            r.logicalPos = indexOld;
            tk2dx.SetSpriteVisible(r, true);

            changeDataTable["id"] = runeId;

            List<Hashtable> actionTreeList = new List<Hashtable>();
            actionTreeList.Add(actionTree);
            actionTreeList.Add(topActionTree);
            actionTreeList.Add(bottomActionTree);
            changeDataTable["actionTreeList"] = actionTreeList;

            changeDataSqe.Add(runeId, new ActionChangeData(this.AddActionDynamic, changeDataTable));
            actionSqe.Add(runeId, new ActionRuneSpriteId(runeId, "moveActionTree"));
            actionSqe.Add(runeId, new ActionRuneSpriteId(runeId, "upActionTree"));
            actionSqe.Add(runeId, new ActionRuneSpriteId(runeId, "downActionTree"));

            Hashtable moveTable = new Hashtable();
            moveTable["id"] = runeId;
            moveTable["ToIndex"] = indexOld;
            // AfterMove places the rune into allRuner at its final index once its fall has been
            // queued.
            afterActionSqe.Add(runeId, new ActionChangeData(this.AfterMove, moveTable));
        }


    }
    
    /// <summary>
    /// Builds the table shape AddActionDynamic expects: "actionTree" holds the tree name and
    /// "actions" holds a single entry with "action" and a boxed float "duration".
    /// </summary>
    private Hashtable buildActionTree(string actionTree, string action, float duration)
    {
        var changeDataTable = new Hashtable();
        changeDataTable["actionTree"] = actionTree;
        List<Hashtable> actions = new List<Hashtable>();
        Hashtable actionHas = new Hashtable();
        
        actionHas["action"] = action;
		actionHas["duration"] = duration;
        
        actions.Add(actionHas);
        changeDataTable["actions"] = actions;
        return changeDataTable;
    }
    
    /// <summary>
    /// For each entry in "actionTreeList", it rebuilds the named action tree on the rune's
    /// RuneAction controller. Any tree with that name is removed first, then a chain is added that
    /// starts with the first action and is followed by the rest, each with its own duration. Every
    /// "actions" list needs at least one entry.
    /// </summary>
    public void AddActionDynamic(Hashtable para)
    {
		ShowRune rune = this.GetRune((int)para["id"]);
        //actionTreeList里面每一个元素存储的是：
        //actionTree:将要添加动画树的名字
        //actions:将要添加到动画树里的动画列表
        //action：动画名
        //duration：动画持续时间

		List<Hashtable> actionTreeList = (List<Hashtable>)para["actionTreeList"];
        foreach (var actionTreeHash in actionTreeList)
        {
            var actionTree = (string)actionTreeHash["actionTree"];
            var actions = (List<Hashtable>)actionTreeHash["actions"];
            var duration = 0.08f;
            if (actionTreeHash.ContainsKey("duration"))
            {
                duration = (float)actionTreeHash["duration"];
            }
            U2DActionController controller = this.Actions(rune);
            // A failed removal, such as when no tree of that name exists yet, is logged and
            // skipped, so the first add of a tree still works.
            try
            {
                controller.RemoveActionTree(actionTree);
            }
            catch (Exception ex)
            {
                U2D.DesignPattern.Singleton<U2D.Mgrs.Log.LogManager>.Instance.Log(ex);
            }

            var actionHas = actions[0];
            var actionName = (string)actionHas["action"];
			// The cast needs a boxed float; a double stored under "duration" would throw
			// InvalidCastException.
			duration = (float)actionHas["duration"];
			
            var actionTreeElement = new U2DActionTree().Action(actionName, duration);

            for (int i = 1; i < actions.Count; i++)
            {
                actionHas = actions[i];
                actionName = (string)actionHas["action"];
                duration = (float)actionHas["duration"];
                actionTreeElement = actionTreeElement.FollowedBy(actionName, duration);
            }
            this.Actions(rune).Add(actionTree, actionTreeElement);
        }
		
    }
    
    // 掉落机制
   public static float getDistanceOfPerRune()
	{
		// Gives other code the same per-row drop distance used by the duration helpers.
		return ShowRuneMgr.DROP_DISTANCE_OF_PER_RUNE;
	}
	
	public static float getStartSpeed()
	{
	    return ShowRuneMgr.DROP_START_SPEED;			
	}
	
	public static float getGravity()
	{
	    return ShowRuneMgr.DROP_GRAVITY;
	}

    /// <summary>
    /// Same fall time as getDurationWhenDown1 plus 0.1 s. Example: 8 rows gives about 0.908 + 0.1 =
    /// 1.008 s.
    /// </summary>
    private float getDurationWhenDown2(int dis)
    {
        float distance = ShowRuneMgr.DROP_DISTANCE_OF_PER_RUNE * dis;
        float tempTime = Mathf.Sqrt(2 * distance / ShowRuneMgr.DROP_GRAVITY + (ShowRuneMgr.DROP_START_SPEED * ShowRuneMgr.DROP_START_SPEED) / (ShowRuneMgr.DROP_GRAVITY * ShowRuneMgr.DROP_GRAVITY)) - ShowRuneMgr.DROP_START_SPEED / ShowRuneMgr.DROP_GRAVITY ;
        return tempTime + 0.1f;
    }

    /// <summary>
    /// Time to fall dis rows from speed 153 under gravity 1147.5. Example: 1 row (76.5) gives
    /// sqrt(0.1333 + 0.0178) - 0.1333 ≈ 0.255 s; 2 rows give 0.400 s; 8 rows give about 0.908 s.
    /// </summary>
    private float getDurationWhenDown1(int dis)
    {
        float distance = ShowRuneMgr.DROP_DISTANCE_OF_PER_RUNE * dis;
        return  Mathf.Sqrt(2 * distance / ShowRuneMgr.DROP_GRAVITY + (ShowRuneMgr.DROP_START_SPEED * ShowRuneMgr.DROP_START_SPEED)/(ShowRuneMgr.DROP_GRAVITY*ShowRuneMgr.DROP_GRAVITY))-ShowRuneMgr.DROP_START_SPEED/ShowRuneMgr.DROP_GRAVITY;     
    }
    /// <summary>
    /// Merges several rounds of single-step moves into one move chain per rune id and queues it.
    /// Each round maps a rune id to its "dir" and "toIndex". With bounceFlag each rune also gets
    /// the bounce trees, and with createMove the "rune-fall" sound is added.
    /// </summary>
    public void MoveRuneEx(List<Dictionary<int, Hashtable>> moveInfo,bool bounceFlag,bool createMove)
    {
        Dictionary<int, Hashtable> actionInfo = new Dictionary<int, Hashtable>();
        foreach (Dictionary<int, Hashtable> oneMoveInfo in moveInfo)
        {
            foreach (int oneid in oneMoveInfo.Keys)
            {
                Hashtable moveInfoTable=oneMoveInfo[oneid];
                int moveDir=(int)moveInfoTable["dir"];
                int toIndex=(int)moveInfoTable["toIndex"];
                Hashtable dataInfo;
                List<Hashtable> actions;
                // Consecutive steps in the same direction are merged into a longer distance, and a
                // change of direction starts a new step. Example: rounds with dir 3, 3 and then 6
                // give [{dir 3, dis 2}, {dir 6, dis 1}], which become "MoveBottom2" at 0.400 s
                // followed by "MoveBottomLeft" at 0.255 s. toIndex keeps the last round's value.
                if (actionInfo.ContainsKey(oneid))
                {
                    dataInfo=actionInfo[oneid];
                    dataInfo["toIndex"] = toIndex;
                    actions = (List<Hashtable>)dataInfo["actions"];
                    Hashtable actionMap = actions[actions.Count - 1];
                    int upDir=(int)actionMap["dir"];
                    if (upDir == moveDir)
                    {
                        actionMap["dis"] = (int)actionMap["dis"] + 1;
                    }
                    else
                    {
                        Hashtable dirInfo = new Hashtable();
                        dirInfo["dir"] = moveDir;
                        dirInfo["dis"] = 1;
                        actions.Add(dirInfo);
                    }
                }
                else
                {
                    dataInfo=new Hashtable();
                    actions=new List<Hashtable>();
                    Hashtable dirInfo = new Hashtable();
                    dirInfo["dir"] = moveDir;
                    dirInfo["dis"] =1;
                    actions.Add(dirInfo);
                    dataInfo["actions"] = actions;
                    dataInfo["toIndex"]=toIndex;
                    actionInfo.Add(oneid, dataInfo);
                }
            }
        }

        // 生成动画树
        foreach (int ranerIndex in actionInfo.Keys)
        {
            Hashtable dataInfo = actionInfo[ranerIndex];
            List<Hashtable> actions = (List<Hashtable>)dataInfo["actions"];
            // Fills in each step's action name and duration in place. These are the same
            // Hashtables that are later passed as the tree's "actions".
            for(int index=0;index<actions.Count;index++){
                Hashtable dirInfo = actions[index];
                int dir = (int)dirInfo["dir"];
                int dis = (int)dirInfo["dis"];
                string dirMoveStr;
                float moveDuration;
                if (index == (actions.Count - 1) && bounceFlag)
                {
                    dirMoveStr = this.GetMoveActionByDirAndDistance(dir, dis);
                    moveDuration = this.getDurationWhenDown1(dis);
                }
                else
                {
                    dirMoveStr = this.GetMoveActionByDirAndDistance(dir, dis);
                    moveDuration = this.getDurationWhenDown1(dis);
                }
                dirInfo["action"]=dirMoveStr;
                dirInfo["duration"]=moveDuration;
            }
        }

        
        // Four groups: tree set-up, tree playback, the optional fall sound, and the AfterMove
        // board updates, which go into the fourth group.
        ParSequence changeDataSqe = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        ParSequence actionSqe = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        ParSequence afterActionSqe = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        ParSequence soundSqe = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        if(createMove){
            afterActionSqe.Add(-1,new ActionSound("rune-fall"));
        }
        string actionTreeName = "moveActionTree";
        foreach (int id in actionInfo.Keys)
        {
            Hashtable info = actionInfo[id];// 得到每个棋子的动作列表
            
            Hashtable changeDataTable = new Hashtable();
            changeDataTable["id"] = id;

            List<Hashtable> actionTreeList = new List<Hashtable>();
            Hashtable actionTreeHash = new Hashtable();
            actionTreeHash["actionTree"] = actionTreeName;
            List<Hashtable> actions=(List<Hashtable>)info["actions"];
            actionTreeHash["actions"] = actions;
            actionTreeList.Add(actionTreeHash);
            if (bounceFlag)
            {
                actionTreeList.Add(this.buildActionTree("upActionTree", "MoveTopBounce", 0.01f));
                actionTreeList.Add(this.buildActionTree("downActionTree", "MoveBottomBounce", 0.01f));
            }
            changeDataTable["actionTreeList"] = actionTreeList;

            changeDataSqe.Add(id, new ActionChangeData(this.AddActionDynamic, changeDataTable));

            actionSqe.Add(id, new ActionRuneSpriteId(id, actionTreeName));
            if (bounceFlag)
            {
                actionSqe.Add(id, new ActionRuneSpriteId(id, "upActionTree"));
                actionSqe.Add(id, new ActionRuneSpriteId(id, "downActionTree"));
            }

            Hashtable moveTable = new Hashtable();
            moveTable["id"] = id;
            moveTable["ToIndex"] = (int)info["toIndex"];
            // AfterMove places the rune at the final toIndex from the last round it moved in.
            soundSqe.Add(id, new ActionChangeData(this.AfterMove, moveTable));
        }
        
    }

    /// <summary>
    /// Ignored while any sequence is still running. The highlight is removed only when the
    /// right-clicked rune is the selected one; the selection field is cleared in either case.
    /// </summary>
    public void OnRightClick(ShowRune rune)
    {
        if (!U2D.DesignPattern.Singleton<SeqMgr>.Instance.IsEmpty())
        {
            return;
        }

        if (this.curSelectRune == rune)
        {
            this.StopSelectStateAction();
        }

        this.curSelectRune = null;
    }

    /// <summary>
    /// Removes the skill-selection markers and the waiting rune indexes, then resets the skill
    /// SkillMgr is waiting to cast.
    /// </summary>
    public void ClearWaitSkillIds()
    {
       this.ClearSelectRunes();
        U2D.DesignPattern.Singleton<SkillMgr>.Instance.ResetWaitSkillId();
    }

    /// <summary>
    /// Handles a left click on a rune. It does nothing while sequences run, when it is not the
    /// player's attack, or when the rune is blocked by a status. If a skill is waiting, the click
    /// picks a rune for it; otherwise it selects, deselects, reselects, or requests a swap with the
    /// selected neighbour.
    /// </summary>
    public void OnClick(ShowRune rune)
    {
        if (!U2D.DesignPattern.Singleton<SeqMgr>.Instance.IsEmpty())
        {
            return;
        }

        if (!U2D.DesignPattern.Singleton<CombatRoomMgr>.Instance.IsMyAttack)
        {
            return;
        }

        if (!this.CheckSpecialStatus(rune))
        {
            return;
        }

        // A non-zero wait skill id means a skill is gathering target runes, and the normal
        // select-and-swap handling is skipped.
        int waitSkillId = U2D.DesignPattern.Singleton<SkillMgr>.Instance.GetWaitSkillId();
        if (waitSkillId != 0)
        {
            ShowGeneral general = U2D.DesignPattern.Singleton<SkillMgr>.Instance.GetShowGeneralById(waitSkillId);
            if (general == null)
            {
                return;
            }
            ShowSkill skill = general.skill;
            if (skill == null)
            {
                U2D.DesignPattern.Singleton<U2D.Mgrs.Log.LogManager>.Instance.Log("Error:没有该id对应的技能。");
                return;
            }
            // A rune the skill cannot take is ignored. Only the universal class gets a two-second
            // prompt.
            if (!skill.CanSelectRune(rune.classId))
            {
                if (rune.classId == UNIVERSAL_RUNE_CLASSID)
                {
                    GlobalFunction.Prompt("不能选择万能棋子。", 2);
                }
                return;
            }
            this.SetSkillSelect(rune);
            // The wait list stores rune.pos, and those values are sent to UseSkill as the rune
            // indexes.
            U2D.DesignPattern.Singleton<SkillMgr>.Instance.AddWaitRuneIndex(rune.pos);
            List<int> waitRuneIndexes = U2D.DesignPattern.Singleton<SkillMgr>.Instance.GetWaitRuneIndexs();
            int needRuneNum = skill.needRuneNum;
            // Example: a skill needing 2 runes casts on the second accepted click, using the first
            // 2 stored indexes. The tip dialog is notified, and the waiting markers and skill id
            // are then cleared.
            if (waitRuneIndexes.Count >= needRuneNum)
            {
                HidePrompt();
                int[] runeIndexes = new int[needRuneNum];
                for (int i = 0; i < needRuneNum; i++)
                {
                    runeIndexes[i] = waitRuneIndexes[i];
                }
                U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("CastSkillTipDlg", null, 2, 0, 0);
                U2D.DesignPattern.Singleton<CombatRoomMgr>.Instance.UseSkill(waitSkillId, 0, runeIndexes);
                this.ClearWaitSkillIds();
            }
            return;
        }
        
        // First click: the rune becomes the selection and gets the highlight.
        if (null == this.curSelectRune)
        {
            this.curSelectRune = rune;

            this.StartSelectStateAction(this.curSelectRune);

            return;
        }

        // Clicking the selected rune again deselects it.
        if (rune.Equals(this.curSelectRune))
        {
            this.StopSelectStateAction();
            this.curSelectRune = null;
            return;
        }

        // A rune that is not next to the selection takes over the selection instead of starting a
        // swap.
        if (!U2D.DesignPattern.Singleton<RuneMgr>.Instance.IsNear(this.curSelectRune.logicalPos, rune.logicalPos))
        {
            this.StopSelectStateAction();
            this.curSelectRune = rune;

            this.StartSelectStateAction(this.curSelectRune);

            return;
        }

        // A neighbouring rune sends a swap request. DoSendSwith has already cleared the selection,
        // and it is cleared again here.
        DoSendSwith(this.curSelectRune, rune);

        this.curSelectRune = null;
    }

    /// <summary>
    /// Adds the marker for a rune chosen for a skill and keeps it on rune.selectSprite.
    /// ClearSelectRunes is what destroys it.
    /// </summary>
    private void SetSkillSelect(ShowRune rune)
    {
        U2DSprite selectSprite = tk2dx.CreateSprite<U2DSprite>("SpecialStatusSprite");
        selectSprite.SetSprite(GlobalFunction.GetFightCollectionData(), runeContainer2Res["SelectContainer"]);
        tk2dx.SpriteChildOf(rune, selectSprite);
        tk2dx.SetSpritePosition(selectSprite, Vector2.zero);
        tk2dx.SetSpriteSize(selectSprite, Vector2.one);
        tk2dx.SetSpriteDepth(selectSprite, -1f);
        tk2dx.SetSpriteVisible(selectSprite, true);
        rune.selectSprite = selectSprite;
    }

    /// <summary>
    /// Moves the shared highlight to the rune's position, parents it to the rune, shows it and
    /// tells GuideMgr the rune's name is selected.
    /// </summary>
    private void StartSelectStateAction(ShowRune rune)
    {
        if (null == rune)
        {
            return;
        }

        Vector2 runePosition = tk2dx.GetSpritePosition(rune);
        tk2dx.SetSpritePosition(this.curSelectRuneSprite, runePosition);
        tk2dx.SpriteChildOf(rune, this.curSelectRuneSprite);
        // The image is set only when the highlight has no sprite collection yet, so only on the
        // first selection after it was created, with a fixed size of 84 by 84.
        if (null == this.curSelectRuneSprite.Collection)
        {
            U2DSpriteCollectionData collectionData = GlobalFunction.GetFightCollectionData();
            this.curSelectRuneSprite.SetSprite(collectionData, "00109");
            tk2dx.SetSpriteSize(this.curSelectRuneSprite, new Vector2(84f, 84f));
        }
        tk2dx.SetSpriteEnable(this.curSelectRuneSprite, true);
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.ShowSelectRune(rune.name, true);
    }

    /// <summary>
    /// Takes the shared highlight off its rune, hides it and tells GuideMgr. Nothing is done when
    /// there is no selection, so it must run before curSelectRune is set to null.
    /// </summary>
    public void StopSelectStateAction()
    {
        if (null == this.curSelectRune)
        {
            return;
        }

        tk2dx.SpriteChildOf(this.curSelectRuneSprite);
        tk2dx.SetSpriteEnable(this.curSelectRuneSprite, false);
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.ShowSelectRune(this.curSelectRune.name, false);
    }

    /// <summary>
    /// Callback queued by AddStatusByRune; the table holds the rune "id" and its "specialStatus".
    /// The rune has to exist, because the overlay reset runs on the GetRune result without a null
    /// check.
    /// </summary>
    public void AddSpecialStatusByRune(Hashtable table)
    {
        int id = (int)table["id"];
        ShowRune rune = this.GetRune(id);
        // Old overlays are removed first, so the tile shows exactly the bits in the new status;
        // status 0 leaves it bare, and DestroySpecialSprite resets its stored specialStatus to 0.
        rune.DestroySpecialSprite();
        int specialStatus = (int)table["specialStatus"];
        List<string> containNames = this.GetContainerName(specialStatus);
        if (null == containNames || containNames.Count <= 0)
        {
            return;
        }

        // Each set bit becomes its own overlay sprite at the rune's centre with depth -1, added
        // through AddSpecialSprite under its container name.
        foreach (string specialName in containNames)
        {
            U2DSprite specialStatusSprite = tk2dx.CreateSprite<U2DSprite>("SpecialStatusSprite");
            specialStatusSprite.SetSprite(GlobalFunction.GetFightCollectionData(), specialName);
            tk2dx.SpriteChildOf(rune, specialStatusSprite);
            tk2dx.SetSpritePosition(specialStatusSprite, Vector2.zero);
            tk2dx.SetSpriteSize(specialStatusSprite, Vector2.one);
            tk2dx.SetSpriteDepth(specialStatusSprite, -1);
            tk2dx.SetSpriteVisible(specialStatusSprite, true);

            rune.AddSpecialSprite(specialName, specialStatusSprite);
        }

        rune.specialStatus = specialStatus;
    }

    public void RefreshSpecialStatusByIndex(Hashtable table)
    {
        int specialStatus = (int)table["specialStatus"];
        int position = (int)table["position"];
        // A status of 0 removes the board-cell overlay. Any other value reuses the existing sprite
        // with the first container name that matches, and shows it.
        if (this.statusInChessboard.ContainsKey(position))
        {
            Hashtable infoInch = new Hashtable();
            infoInch = this.statusInChessboard[position];
            U2DBaseSprite sprite =(U2DBaseSprite)infoInch["sprite"];
            if (specialStatus == 0)
            {
                tk2dx.DestroyObject(sprite);
                this.statusInChessboard.Remove(position);
            }
            else
            {
                // Only the lowest set bit is shown on a board cell. Example: 24 (ice and copper
                // chain) shows "IceContainer". The sprite is moved onto the rune currently at that
                // index.
                string specialName = this.GetContainerNameEx(specialStatus);
                ShowRune rune = this.allRuner[position];
                // The sprite collection is looked up by the container name itself and then given
                // the sprite of the same name.
                sprite.SetSprite(tk2dx.FindSpriteCollectionData(specialName), specialName);
				tk2dx.SetSpritePosition(sprite, tk2dx.GetSpritePosition(rune));
				tk2dx.SetSpriteSize(sprite, tk2dx.GetSpriteSize(rune));
				tk2dx.SetSpriteDepth(sprite, -1);
                tk2dx.SetSpriteVisible(sprite, true);
                Hashtable newInfoInch = new Hashtable();
                newInfoInch["sprite"] = sprite;
                newInfoInch["specialStatus"] = specialStatus;
                this.statusInChessboard[position] = newInfoInch;
            }
        }
        else
        {
            this.AddSpecialStatusByIndex(table);
        }
    }

    /// <summary>
    /// Queues RefreshSpecialStatusByIndex for each board index in "runeList", keyed by index in one
    /// group.
    /// </summary>
    public void RefreshStatusByIndex(Hashtable table)
    {
        ParSequence parSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        Dictionary<int, int> statusList =(Dictionary<int, int>)table["runeList"];
        foreach (int index in statusList.Keys)
        {
            Hashtable data = new Hashtable();
            data["position"] = index;
            data["specialStatus"] = statusList[index];
            parSeq.Add(index, new ActionChangeData(this.RefreshSpecialStatusByIndex, data));
        }
    }

    /// <summary>
    /// Creates the overlay for a cell that has none, under the board-status parent and at the
    /// position of the rune currently in that slot. Status 0 is skipped, and a rune must be present
    /// at that index.
    /// </summary>
    public void AddSpecialStatusByIndex(Hashtable table)
    {
        int specialStatus = (int)table["specialStatus"];
        if (specialStatus == 0)
        {
            return;
        }

        string specialName = this.GetContainerNameEx(specialStatus);
        int index = (int)table["position"];
        ShowRune rune = this.allRuner[index];
        U2DBaseSprite sprite = tk2dx.CreateSprite<U2DSprite>("ChessboardStatusSprite", "ChessboardStatusSprite");
        tk2dx.SetSpriteCollectionData(sprite, specialName);
		tk2dx.SpriteChildOf(this.boardStatuss, sprite);
		tk2dx.SetSpritePosition(sprite, tk2dx.GetSpritePosition(rune));
		tk2dx.SetSpriteDepth(sprite, -1);
		tk2dx.SetSpriteVisible(sprite, true);
        Hashtable infoInch = new Hashtable();
        infoInch["sprite"] = sprite;
        infoInch["specialStatus"] = specialStatus;
        // Dictionary.Add throws when the cell already has an overlay, so cells that may already
        // have one go through RefreshSpecialStatusByIndex.
        this.statusInChessboard.Add(index, infoInch);
    }

    /// <summary>
    /// Queues AddSpecialStatusByIndex for each index in the map. A null or empty map opens no
    /// group.
    /// </summary>
    public void AddStatusByIndex(Dictionary<int, int> allStatus)
    {
        if (null == allStatus || allStatus.Count == 0)
        {
            return;
        }

        ParSequence parSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();

        foreach (int index in allStatus.Keys)
        {
            int specialStatus=allStatus[index];
            Hashtable data = new Hashtable();
            data["position"] = index;
            data["specialStatus"] = specialStatus; 
            parSeq.Add(index, new ActionChangeData(this.AddSpecialStatusByIndex, data));
        }
    }

    /// <summary>
    /// The table maps rune ids to status masks; each pair becomes a queued AddSpecialStatusByRune
    /// keyed by the id.
    /// </summary>
    public void AddStatusByRune(Hashtable table)
    {
        ParSequence parSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();

        foreach (DictionaryEntry entry in table)
        {
            int id = (int)entry.Key;
            int specialStatus = (int)entry.Value;
            Hashtable data = new Hashtable();
            data["id"] = id;
            data["specialStatus"] = specialStatus;
            parSeq.Add(id, new ActionChangeData(this.AddSpecialStatusByRune, data));
        }
    }

    public void ChangeBomb(Hashtable table)
    {
        List<int> runeList = (List<int>)table["runeList"];
        foreach (int id in runeList)
        {
            Hashtable data = new Hashtable();
            data["container"] = "BombContainer";
            data["id"] = id;
        }
    }

    public void ChangeLaser(Hashtable table)
    {
        List<int> runeList = (List<int>)table["runeList"];
        foreach (int id in runeList)
        {
            Hashtable data = new Hashtable();
            data["container"] = "LaserContainer";
            data["id"] = id;
        }
    }

     /// <summary>
     /// Ends the board display: it destroys every rune still held, destroys the cell overlays,
     /// hides both prompts and the highlight, clears the selection and the overlay map, and lets
     /// SingleSprite finish its own clean-up.
     /// </summary>
     public void GameOver()
    {
        //释放Rune
        if (allRuner != null)
        {
            // AfterDestroy writes null into allRuner during this loop. That is allowed, because
            // foreach over an array does not check for changes.
            foreach (ShowRune rune in allRuner)
            {
                if (rune == null)
                {
                    continue;
                }
                Hashtable info = new Hashtable();
                info["id"] = rune.gameId;
                this.AfterDestroy(info);
            }
        }
        //释放棋盘上的道具
        foreach (int index in this.statusInChessboard.Keys)
        {
			Hashtable infoInch = new Hashtable();
			infoInch = this.statusInChessboard[index];
            tk2dx.DestroyObject((U2DSprite)infoInch["sprite"]);
        }
        if (null != horizonMoveAni)
        {
            tk2dx.SetSpriteEnable(horizonMoveAni, false);
        }
        if (null != verticalMoveAni)
        {
            tk2dx.SetSpriteEnable(verticalMoveAni, false);
        }
        if (null != curSelectRuneSprite)
        {
            tk2dx.SpriteChildOf(curSelectRuneSprite);
            curSelectRuneSprite.spriteEnable = false;
        }
        this.curSelectRune = null;
        // The map is cleared only after its sprites have been destroyed in the loop above, because
        // changing a Dictionary while enumerating it throws.
        this.statusInChessboard.Clear();
        SingleSprite.Instance.GameOver();
    }

    /// <summary>
    /// Compares each listed board slot's id, class and status with the values in "info" and only
    /// logs when they differ. The board itself is not changed.
    /// </summary>
    public void AfterCheckRuneInfo(Hashtable table)
    {
        Dictionary<int, Hashtable> info = (Dictionary<int, Hashtable>)table["info"];
        foreach (int index in info.Keys)
        {
            ShowRune rune = this.allRuner[index];
            Hashtable runeInfo = info[index];
            int id = (int)runeInfo["id"];
            int classId = (int)runeInfo["classId"];
            int specialStatus = (int)runeInfo["specialStatus"];
            if (rune.gameId != id || rune.classId != classId || rune.specialStatus != specialStatus)
            {
				U2D.DesignPattern.Singleton<U2D.Mgrs.Log.LogManager>.Instance.Log("error here");
            }
        }
    }

    /// <summary>
    /// Queues the consistency check as one callback with key -1 in a new group.
    /// </summary>
    public void CheckRuneInfo(Hashtable table)
    {
        ParSequence parSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        parSeq.Add(-1, new ActionChangeData(this.AfterCheckRuneInfo, table));
    }

    /// <summary>
    /// Destroys the rune with "destroyId" and creates the replacement at "x", "y" from the same
    /// table. The table therefore needs the CreateRune keys as well, and non-negative coordinates
    /// so that the new rune gets a logicalPos.
    /// </summary>
    public void AfterChangeRune(Hashtable table)
    {
        int id = (int)table["destroyId"];
        ShowRune rune = this.GetRune(id);
		
        rune.Destroy();
        int index = U2D.DesignPattern.Singleton<RuneMgr>.Instance.BuildIndex((int)table["x"], (int)table["y"]);
        this.allRuner[index] = this.CreateRune(table);
        this.allRuner[index].visible = true;
    }

    /// <summary>
    /// Queues one AfterChangeRune per entry, keyed by the id being replaced.
    /// </summary>
    public void ChangeRune(List<Hashtable> changeList)
    {
        ParSequence parSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        for (int index = 0; index < changeList.Count; index++)
        {
            Hashtable info = changeList[index];
			int destroyId = (int)info["destroyId"];
            parSeq.Add(destroyId, new ActionChangeData(this.AfterChangeRune, info));
        }
    }

    /// <summary>
    /// Shows the text from the table, passing "left" as the prompt's second argument.
    /// </summary>
    public void AfterTipMessage(Hashtable table)
    {
        GlobalFunction.Prompt((string)table["text"], (int)table["left"]);
    }

    /// <summary>
    /// Queues the prompt in a new group with key -1 so it follows the sequencing of the other board
    /// actions.
    /// </summary>
    public void TipMessage(Hashtable table)
    {
        ParSequence parSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
        parSeq.Add(-1, new ActionChangeData(this.AfterTipMessage, table));
    }

    

    /// <summary>
    /// 移除战斗动画中那些完成动画后不需要继续留着的对象
    /// </summary>
    public void OnActionTransEnd()
    {
        // Clears all children of the "-Particles" object, passing false as the second argument.
        NgObject.RemoveAllChildObject(U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("-Particles"), false);
    }

    /// <summary>
    /// Turns a drag from one rune toward another into a swap with the neighbour in that direction.
    /// Dropping on the same rune, or on a target with no neighbour step, is treated as a click on
    /// the target. Blocked runes, runes that are not adjacent, or both runes missing from
    /// UICamera.acceptInputs stop it.
    /// </summary>
    private void _doDragRune(ShowRune fromRune,ShowRune toRune){
        if (fromRune == toRune)
        {
            U2D.DesignPattern.Singleton<CombatMgr>.Instance.OnClick(toRune);
            return;
        }

        int fromIndex = fromRune.pos;
        int toIndex = toRune.pos;
        // GetNeerIndex gives the cell next to fromIndex in the direction of toIndex, or -1 when
        // there is none.
        int neerIndex = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetNeerIndex(fromIndex, toIndex);
        if (neerIndex == -1)
        {
            U2D.DesignPattern.Singleton<CombatMgr>.Instance.OnClick(toRune);
            return;
        }
        ShowRune neerRune = this.allRuner[neerIndex];
        if (!U2D.DesignPattern.Singleton<RuneMgr>.Instance.IsNear(fromRune.pos, neerRune.pos))
        {
            return;
        }

        if (!this.CheckSpecialStatus(fromRune))
        {
            return;
        }

        if (!this.CheckSpecialStatus(neerRune))
        {
            return;
        }
		// When UICamera has an accept list, both the starting rune and the drop target have to be
		// in it; the neighbour itself is not checked.
		List<GameObject> gos = UICamera.acceptInputs;
		if(gos!=null){
			if(!gos.Contains(((ShowRune)fromRune).gameObject) || !gos.Contains(((ShowRune)toRune).gameObject)){
				return;
			}
		}
        this.DoSendSwith(fromRune, neerRune);
    }

    /// <summary>
    /// Clears the selection and prompts, lets each guide manager react to a player swap, and then
    /// asks CombatRoomMgr to swap the two runes by pos. The board changes later through DoSwitch.
    /// </summary>
    private void DoSendSwith(ShowRune fromRune, ShowRune toRune)
    {
        this.StopSelectStateAction();
        this.curSelectRune = null;
        HidePrompt();

        U2D.DesignPattern.Singleton<GuideMgr>.Instance.CSAfterCollectPolar();
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.CSAfterFourRune();
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.CSAfterDestroySkeleton();
        U2D.DesignPattern.Singleton<GuideCombat1Mgr>.Instance.CsGc1Skeleton1();
		U2D.DesignPattern.Singleton<GuideCombat1Mgr>.Instance.CsGc1Skeleton2();
		U2D.DesignPattern.Singleton<GuideCombat2Mgr>.Instance.CsGc2CollectPolar();
		U2D.DesignPattern.Singleton<GuideCombat2Mgr>.Instance.CsGc2FourRune();
		U2D.DesignPattern.Singleton<CombatRoomMgr>.Instance.SwithRune(fromRune.pos, toRune.pos);
    }

    /// <summary>
    /// "to" holds a direction code. An index of -1 from GetIndexByDir ends the drag; otherwise the
    /// rune in that slot becomes the drop target.
    /// </summary>
    public void DoDragRuneEx(Hashtable table)
    {
        ShowRune fromRune = (ShowRune)table["fromRune"];
        int dir = (int)table["to"];
        int toIndex=U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetIndexByDir(fromRune.pos, dir);
        if(toIndex==-1){
            return ;
        }
        ShowRune toRune=this.allRuner[toIndex];
        this._doDragRune(fromRune, toRune);
    }

        /// <summary>
        /// Drag with an explicit target rune instead of a direction.
        /// </summary>
        public void DoDragRune(Hashtable table)
    {
        ShowRune fromRune = (ShowRune)table["fromRune"];
        ShowRune toRune = (ShowRune)table["toRune"];
        this._doDragRune(fromRune, toRune);

    }

    /// <summary>
    /// Integer division chooses the middle cell, and its position uses the same formula as
    /// CreateRune. Example with startPos (143, 775): 8 columns and 8 rows give column 4 and row 4,
    /// so (449, 469).
    /// </summary>
    public Vector2 GetChessBoardCenter()
    {
        int row = maxRuneRow / 2; ;
        int column = maxRuneColumn / 2;
        return new Vector2(startPos.x+column*posOffsetX,startPos.y-row*posOffsetY);
    }

	/// <summary>
	/// Wraps the board centre in a CtlMsgObject for dialog messaging; both parameters are ignored.
	/// </summary>
	public U2D.ViewModel.Dlgs.Ctrls.CtlMsgObject OnGetChessBoardCenter(object param, object paramEx)
	{
        return U2D.ViewModel.Dlgs.Ctrls.CtlMsgObject.Create(this.GetChessBoardCenter());
	}

    public ShowRune OnGetRune(int id)
    {
        return this.GetRune(id);
    }

    /// <summary>
    /// Returns null for an empty cell.
    /// </summary>
    public ShowRune GetRuneByIndex(int index)
    {
        return allRuner[index];
    }

    /// <summary>
    /// Screen position of board cell (x, y) from the same formula as CreateRune, even though the
    /// name suggests a rune lookup.
    /// </summary>
    public Vector2 OnGetRuneByXY(int x, int y)
    {
        return new Vector2(startPos.x + x * posOffsetX, startPos.y - y * posOffsetY);
    }

	/// <summary>
	/// Shows a hint arrow for a suggested swap given as "a,b". Any string that does not split into
	/// exactly two parts is ignored, and int.Parse throws on parts that are not numbers.
	/// </summary>
	public void PromptMoveRune(string indexStr)
	{
		if (string.IsNullOrEmpty(indexStr))
        {
            return;
        }

		string[] indexArry = indexStr.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
		if (indexArry == null || indexArry.Length != 2)
		{
			return ;
		}
		int index1 = int.Parse(indexArry[0]);
		int index2 = int.Parse(indexArry[1]);

		// biggerIndex receives the lower of the two numbers and smallIndex the higher, and the
		// direction is measured from biggerIndex to smallIndex. Example: "5,4" gives biggerIndex 4
		// and smallIndex 5.
		int biggerIndex = index1 < index2 ? index1 : index2;
		int smallIndex = index1 < index2 ? index2 : index1;
		int dir = GetMoveDirByIndex(biggerIndex, smallIndex);
        ShowRune rune = this.allRuner[biggerIndex];
        Vector2 pos = Vector2.zero;
        // Direction 3 puts the vertical arrow 36 below the rune, 0 puts it 36 above, 1 puts the
        // horizontal arrow 36 left, and any other value, -1 included, puts it 36 right.
        if (dir == 3)
        {
            pos.y = -36;
            this.ShowVerticalPrompt(rune, pos);
        }
        else if (dir == 0)
        {
            pos.y = 36;
            this.ShowVerticalPrompt(rune, pos);
        }
        else if (dir == 1)
        {
            pos.x = -36;
            this.ShowHorizonPrompt(rune, pos);
        }
        else
        {
            pos.x = 36;
            this.ShowHorizonPrompt(rune, pos);
        }

		
	}

	/// <summary>
	/// Parents the one shared horizontal arrow to the rune at the given offset and shows it. A
	/// second call moves the same arrow.
	/// </summary>
	public void ShowHorizonPrompt(ShowRune rune, Vector2 pos)
    {
        tk2dx.SpriteChildOf(rune, horizonMoveAni);
		tk2dx.SetSpritePosition(horizonMoveAni, pos);
		horizonMoveAni.depth = -1;
		tk2dx.SetSpriteEnable(horizonMoveAni, true);
	}

	public void ShowVerticalPrompt(ShowRune rune, Vector2 pos)
    {
        tk2dx.SpriteChildOf(rune, verticalMoveAni);
		tk2dx.SetSpritePosition(verticalMoveAni, pos);
		verticalMoveAni.depth = -1;
        tk2dx.SetSpriteEnable(verticalMoveAni, true);
	}

    private void HideHorizonPrompt()
    {
        tk2dx.SetSpriteEnable(horizonMoveAni, false);
    }

    private void HideVerticalPrompt()
    {
        tk2dx.SetSpriteEnable(verticalMoveAni, false);
    }

    /// <summary>
    /// Detaches both arrows from their runes and hides them, so they stop following a rune that
    /// later moves or is removed.
    /// </summary>
    public void HidePrompt()
    {
        tk2dx.SpriteChildOf(horizonMoveAni);
        tk2dx.SetSpriteEnable(horizonMoveAni, false);
        tk2dx.SpriteChildOf(verticalMoveAni);
        tk2dx.SetSpriteEnable(verticalMoveAni, false);
    }

	/// <summary>
	/// Scans the board in index order and returns the first rune with the "universal" polar, or
	/// null when there is none.
	/// </summary>
	public ShowRune GetUniversalRune()
	{
        ShowRune rune = null;
        for (int i = 0; i < allRuner.Length;i++ )
        {
            rune = allRuner[i];
            if (null == rune)
            {
                continue;
            }
            if (rune.polar.Equals("universal"))
            {
                return rune;
            }
        }
        return null;
	}

}
