/*
 * Lists dungeon levels in pages of five, drawn into four reusable page containers named "0" to "3"
 * that cycle as the page number grows. Create caches the container positions and portrait atlases,
 * chooses the page from the player's ShowDungeonId, and SetDlgInfo fills each level slot with its
 * lock state, stars, boss portrait and new-level marker. Paging by button or horizontal drag
 * slides one container out and the next one in over 0.5 seconds, and isMoving blocks input until
 * the incoming slide ends. maxCanEnterDungeon, kept on MeMgr, remembers the highest enterable
 * level from an earlier visit, so a level opened since then plays a one-time fog animation. The
 * player-info hook refreshes the page or advances it when that maximum changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using U2D.Util;
using U2D.ViewModel.ViewMgrs;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.DesignPattern;
using U2D.Communication;

public class CheckpointDlg : EmbedDlg {

	const int MIN_PAGE = 1;
	const int LEVEL_COUNT = 5;
	/// <summary>
	/// Four containers hold all pages, so page p is drawn in container (p - 1) % 4.
	/// </summary>
	const int SHOW_PAGE_COUNT = 4;
	/// <summary>
	/// The division is done in floating point before CeilToInt, so a partial last page counts; for
	/// example 42 / 5 gives 9.
	/// </summary>
	private int MAX_PAGE = Mathf.CeilToInt(GlobalFunction.DUNGEON_MAX / (float)LEVEL_COUNT);
	/// <summary>
	/// The highest enterable level as last read from MeMgr; SetTipInfo, OnObjectClick and the
	/// player-info hook compare against it.
	/// </summary>
	private int curMaxDungeonId = 1;
	//上一次进入关卡一览打开时最大可挑战的关卡ID，用来显示表现优化
	private int maxCanEnterDungeon {
		get{
			return MeMgr.Instance.LastMaxEnterDungeonId;
		}
		set{
			MeMgr.Instance.LastMaxEnterDungeonId = value;
		}
	}
	/// <summary>
	/// The first level of the page being shown; it is written back to the player's ShowDungeonId so
	/// the next Create reopens the same page.
	/// </summary>
	private int showDungeonId = 1;
	private int curPage;
	/// <summary>
	/// Set when a slide starts and cleared only when the incoming container's tween ends; while
	/// true, button, drag and level clicks are ignored.
	/// </summary>
	private bool isMoving;
	/// <summary>
	/// Resting positions of the four containers, captured in Initialize; MovePage places the
	/// incoming container one screen width to the side of its own entry.
	/// </summary>
	private Vector2[] showPagePos;
	private UIAtlas sharedAtlas;
	private UIAtlas generalAtlas;
	/// <summary>
	/// Extra shift applied to NewSprite beyond the lower-right corner of the star background.
	/// </summary>
	private Vector2 offset = new Vector2(-10,30);
	public int CurPage{
		get{
			return curPage;
		}
	}
	public CheckpointDlg(string name, CmdTarget parent) : base(name, parent) {
		AddMsg( UICtlMsg.DLGS_ONDRAG, null, OnDrag );
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, null, OnObjectClick);
		AddMsg(UICtlMsg.BN_CLICKED, "BackBtn", OnBackBtn);
		AddMsg(UICtlMsg.BN_CLICKED, "BackwardBtn", OnLastPageBtn);
		AddMsg(UICtlMsg.BN_CLICKED, "ForwardBtn", OnNextPageBtn);
		MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, HookMsgUpdatePlayerInfo);
	}

	public override void Dispose () {
		MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, HookMsgUpdatePlayerInfo);
		base.Dispose();
	}

	/// <summary>
	/// The BoxCollider makes a press-up on the background reach OnDrag, which turns a long enough
	/// horizontal drag into a page change.
	/// </summary>
	void Initialize() {
		//监听拖动事件
		CmdTarget ctl = DlgMgr.GetCmdTarget("CheckpointDlg", "BackImg ( Sprite )");
		var collider = ctl.AddComponent<BoxCollider>();
		collider.size = new Vector3(1, 1, 0);
		AddMsg( UICtlMsg.BN_PRESS_UP, "BackImg ( Sprite )", OnDrag );

		SendMsg("BackBtn", UICtlMsg.CM_SET_VISIBLED, false);
		showPagePos = new Vector2[SHOW_PAGE_COUNT];
		for(int i = 0; i < SHOW_PAGE_COUNT; i++) {
			CmdTarget ctTarget = GetCmdTarget(i.ToString());
			// A missing container leaves its entry at the default zero vector.
			if(null != ctTarget) {
				showPagePos[i] = ctTarget.Pos;
			}
		}

		GameObject gongxiangGb = (GameObject)DlgMgr.GetCmdTarget("GongXiangDlg");
		if(null != gongxiangGb) {
			// Portrait frames use the atlas of the first UISprite under GongXiangDlg; if that
			// dialog is not found, sharedAtlas stays null.
			UISprite[] sprites = gongxiangGb.GetComponentsInChildren<UISprite>(true);
			sharedAtlas = sprites[0].atlas as UIAtlas;
		}

		GameObject portraitGb = ProjectObjectMgr.Instance.Take("PortraitAtlas");
		if(null != portraitGb) {
			generalAtlas = portraitGb.GetComponent<UIAtlas>();
		}
		curMaxDungeonId = 1;	//这里不赋值的话会因为副本没有提前加载好而返回没有数据

	}

	public override bool Create() {
		if (false == base.Create()) {
			return false;
		}

		Initialize();
		int maxCanEnterDungeonId = MeMgr.Instance.GetMaxCanEnterDungeonId();
		showDungeonId = MeMgr.Instance.GetMe().ShowDungeonId;
		// A ShowDungeonId of 0 falls back to the highest enterable level; for example, a maximum
		// of 12 gives page 3, which is drawn in container 2.
		if(showDungeonId == 0) {
			showDungeonId = maxCanEnterDungeonId;
		}
		int page = GetPageNumByDungeonId(showDungeonId);
		ShowPage(page);
		isMoving = false;
		// The new-level fog animation starts only after the open tween finishes.
		GlobalFunction.TweenOpenDlg(this, ()=>{
			GuideEnterCombatMgr.Instance.GECTryCpTips();
			GuideMgr.Instance.GuideClickJunYing();
			EnableNewDungeon();
		});

		return true;
	}

	/// <summary>
	/// Only the container that holds the page is made visible; for example, page 6 shows container
	/// 1.
	/// </summary>
	void ShowPage(int page) {
		int showPage = GetShowPage(page);
		for(int i = 0; i < SHOW_PAGE_COUNT; i++) {
			SendMsg(string.Format("{0}", i), UICtlMsg.CM_SET_VISIBLED, i == showPage);
		}

		SetDlgInfo(page);
	}

	void AddUISound(string ctlName) {
		AudioClipUtil.AddUISound("CheckpointDlg", ctlName, "button_click");
	}

	void AddBtnTween(CmdTarget ctl) {
		UITweenUtil.AddButtonTween(ctl);
	}

	public override void Cleanup (CtlContext ctx){
		curMaxDungeonId = 1;
		sharedAtlas = null;
		generalAtlas = null;
		base.Cleanup(ctx);
	}

	void OnHideMoveEnd(CmdTarget t) {
		t.Visibled = false;
	}

	void OnShowMoveEnd(CmdTarget t) {
		isMoving = false;
	}

	CtlMsgObject OnLastPageBtn(object param, object paramEx) {
		if(isMoving) {
			return null;
		}
		MovePage(false);
		return null;
	}

	CtlMsgObject OnNextPageBtn(object param, object paramEx) {
		if(isMoving) {
			return null;
		}
		MovePage(true);
		return null;
	}

	void MovePage(bool forward) {
		MovePage(forward, false);
	}

	/// <summary>
	/// Traced forward from page 4: curPage becomes 5, the outgoing container is 3 and the incoming
	/// one is 0, which is placed one screen width to the right, filled by SetDlgInfo, and both
	/// slide left by that width. A forward move past the last unlocked page does nothing, and the
	/// prompt appears only when every dungeon is unlocked.
	/// </summary>
	void MovePage(bool forward, bool playAni) {
		int dungeonId = MeMgr.Instance.GetMaxCanEnterDungeonId();
		int maxPage = GetPageNumByDungeonId(dungeonId);
		if(curPage >= maxPage && forward) {
			if(dungeonId == GlobalFunction.DUNGEON_MAX) {
				GlobalFunction.Prompt("后续关卡暂未开放，敬请期待。", 2);
			}
			return;
		}
		if(curPage <= MIN_PAGE && !forward) {
			return;
		}

		int dir = forward ? 1: -1;

		curPage += dir;

		int curShowPage = GetShowPage(curPage - dir);
		int nextShowPage = GetShowPage(curPage);

		CmdTarget ct1 = GetCmdTarget(string.Format("{0}", curShowPage));
		CmdTarget ct2 = GetCmdTarget(string.Format("{0}", nextShowPage));
		ct2.Visibled = true;
		ct2.Pos = new Vector2(showPagePos[nextShowPage].x + GlobalFunction.SCREEN_BASE_WIDTH * dir, showPagePos[nextShowPage].y);
		SetDlgInfo(curPage);

		isMoving = true;
		UITweenUtil.TweenUIPosition(ct1, new TweenParam<Vector2>(ct1.Pos, new Vector2(ct1.Pos.x - GlobalFunction.SCREEN_BASE_WIDTH * dir, ct1.Pos.y), 0.5f, 0, OnHideMoveEnd));
		UITweenUtil.TweenUIPosition(ct2, new TweenParam<Vector2>(ct2.Pos, new Vector2(ct2.Pos.x - GlobalFunction.SCREEN_BASE_WIDTH * dir, ct2.Pos.y), 0.5f, 0, (ctl)=>{
			if(playAni && forward) {
				PlayAni(nextShowPage, dungeonId);
			}
			OnShowMoveEnd(ctl);
		}));
	
	}

	/// <summary>
	/// For example, 11 / 5.0 rounds up to page 3; the result is capped at MAX_PAGE.
	/// </summary>
	public int GetPageNumByDungeonId(int dungeonId) {
		int page = Mathf.CeilToInt(dungeonId / (float)LEVEL_COUNT);
		return Math.Min(page, MAX_PAGE);
	}

	/// <summary>
	/// Page 3 covers levels 11 to 15; a page of 0 or less is treated as page 1 and starts at level
	/// 1.
	/// </summary>
	public int GetMinDungeonIdByPage(int page) {
		return Math.Max(0, page - 1) * LEVEL_COUNT + 1;
	}

	public int GetMaxDungeonIdByPage(int page) {
		return page * LEVEL_COUNT;
	}

	/// <summary>
	/// Pages 1, 5 and 9 all map to container 0, so they reuse the same controls.
	/// </summary>
	public int GetShowPage(int page) {
		return (page - 1) % SHOW_PAGE_COUNT;
	}

	/// <summary>
	/// Qualities 1 to 5 pick their frame sprite; any other value uses the quality 1 frame.
	/// </summary>
	string GetQualityImg(int quality) {
		switch(quality) {
			case 1: 
				return "link_1";
			case 4: 
				return "link_4";
			case 2:
				return "link_2";
			case 3:
				return "link_3";
			case 5:
				return "link_5";
			default:
				return "link_1";
		}
	}

	/// <summary>
	/// Each level's slot is (id - 1) % 5 inside the page's container; for example, level 12 on page
	/// 3 uses "2/01" and button "Btn2_01". Levels above maxCanEnter are grayed with their stars
	/// hidden, and enterable levels show 1 to 3 stars from their score. While a new level is
	/// waiting for its animation, the earlier stored maximum is used instead, so that level stays
	/// locked until PlayAni reveals it.
	/// </summary>
	public void SetDlgInfo(int page) {
		int min = GetMinDungeonIdByPage(page);
		int max = GetMaxDungeonIdByPage(page);
		int maxCanEnter = MeMgr.Instance.GetMaxCanEnterDungeonId();
		curMaxDungeonId = maxCanEnter;
		//若正打开着关卡页面时有更新的关卡开放则高亮新开放的，关闭界面后下次再进入关卡一览正常显示
		if(IsNewDungeond()) {
			maxCanEnter = maxCanEnterDungeon;
		}
		curPage = page;
		showDungeonId = min;
		MeMgr.Instance.GetMe().ShowDungeonId = showDungeonId;
		int idx = GetShowPage(curPage);
		int i = 1;
		for (int id = min; id <= max; id++) {
			i = (id - 1) % LEVEL_COUNT;
			CmdTarget levelLable = GetCmdTarget(string.Format("{0}/{1:D2}", idx, i));
			if(id > maxCanEnter) {//未开启
				levelLable.SendMsg( string.Format("Btn{0}_{1:D2}", idx, i), UICtlMsg.BM_SET_GRAY, true );
				AudioClipUtil.AddUISound(this.name, string.Format("{0}/{1:D2}/Btn{0}_{1:D2}", idx,i, idx, i), "button_click");
				levelLable.SendMsg("StarBack ( Sprite )", UICtlMsg.SPM_SET_GRAY, 0);
				levelLable.SendMsg("Star1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
				levelLable.SendMsg("Star2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
				levelLable.SendMsg("Star3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
				if(i > 0) {
					SendMsg(string.Format("{0}/{1}Path/Path{2} ( Sprite )", idx, idx, i), UICtlMsg.CM_SET_VISIBLED, false);
				}
			} else {
				levelLable.SendMsg( string.Format("Btn{0}_{1:D2}", idx, i), UICtlMsg.BM_SET_GRAY, false );
                AudioClipUtil.AddUISound(this.name, string.Format("{0}/{1:D2}/Btn{0}_{1:D2}", idx, i, idx, i), "button_click");
				levelLable.SendMsg("StarBack ( Sprite )", UICtlMsg.SPM_SET_NORMAL, 0);
				SgmrzPlayer me = MeMgr.Instance.GetMe();
				FAttrib fAttrib = me.GetFAttrib();
		        int score = fAttrib.GetDjwsScoreByLevel(id);
		        int starNum = ScoreMgr.Instance.GetStarNum(score);
				for(int c = 1; c <= 3; c++) {
					levelLable.SendMsg(string.Format("Star{0} ( Sprite )", c), UICtlMsg.CM_SET_VISIBLED, c <= starNum);
				}
				if(i > 0) {//第一个关卡的路径会和下一页的最后一个显示重叠，显示会有问题
					SendMsg(string.Format("{0}/{1}Path/Path{2} ( Sprite )", idx, idx, i), UICtlMsg.CM_SET_VISIBLED, true);
				}
			}
			// Every fifth level (5, 10, 15 and so on) gets a portrait and a quality frame taken
			// from its GeneralData.
			if(id % LEVEL_COUNT == 0) {
				GeneralData gData = GlobalFunction.GetGeneralDataByDungeonId(id);
				levelLable.SendMsg("PortraitBack ( Sprite )", UICtlMsg.STM_SET_UIATLAS, sharedAtlas);
				levelLable.SendMsg("PortraitBack ( Sprite )", UICtlMsg.SPM_SET_SPRITE, GetQualityImg(gData.Quality));
				levelLable.SendMsg("Portrait ( Sprite )", UICtlMsg.STM_SET_UIATLAS, generalAtlas);
				levelLable.SendMsg("Portrait ( Sprite )", UICtlMsg.SPM_SET_SPRITE, gData.Portrait);
			}
			//显示新关卡
			if(id == maxCanEnter && MeMgr.Instance.GetMe().DungeonId < maxCanEnter) {
				CmdTarget newDungeon = FindNewDungeon(levelLable, idx, i);
				newDungeon.SendMsg("NewSprite", UICtlMsg.CM_SET_VISIBLED, true);
				newDungeon.SendMsg("FogSprite", UICtlMsg.CM_SET_VISIBLED, false);
			} else {
				levelLable.SendMsg("NewDungeon", UICtlMsg.CM_SET_VISIBLED, false);
			}
			levelLable.SendMsg("Index", UICtlMsg.CM_SET_TEXT, id.ToString(), 0);
			UITweenUtil.AddButtonTween(levelLable.GetCmdTarget(string.Format("Btn{0}_{1:D2}", idx, i)));
		}
		SetTipInfo();
	}

	/// <summary>
	/// The backward button is hidden on page 1, and the forward button is active while later pages
	/// are unlocked, or once every dungeon is unlocked so the prompt in MovePage can appear.
	/// </summary>
	public void SetTipInfo() {
		if(curPage <= MIN_PAGE) {
			SendMsg("BackwardBtn", UICtlMsg.CM_SET_VISIBLED, false);
		} else {
			SendMsg("BackwardBtn", UICtlMsg.CM_SET_VISIBLED, true);
		}
		int maxPage = GetPageNumByDungeonId(curMaxDungeonId);
		if(maxPage > curPage || curMaxDungeonId == GlobalFunction.DUNGEON_MAX) {
			SendMsg("ForwardBtn", UICtlMsg.BM_SET_GRAY, false);
		} else {
			SendMsg("ForwardBtn", UICtlMsg.BM_SET_GRAY, true);
		}
	}

	/// <summary>
	/// The clicked name is split on '/', and its second part is the slot index; for example,
	/// "2/03/Btn2_03" on page 3 gives (3 - 1) * 5 + 3 + 1 = 14. Levels more than one past
	/// curMaxDungeonId are ignored. After EnterCombatDlg opens, the stored maximum is updated so
	/// the current level is not animated as new later.
	/// </summary>
	public IEnumerator OnObjectClick(object param, object paramEx) {
		if(isMoving) {
			yield break;
		}
		GuideEnterCombatMgr.Instance.GECCsClkCp();
		string obName = (string)param;
		string[] strs = obName.Split(new char[]{'/'});
		if(strs.Length < 3) {
			yield break;
		}
		int index;
		if(false == int.TryParse(strs[1], out index)) {
			yield break;
		}
		int level = 0;
		level = (curPage - 1) * LEVEL_COUNT + index + 1;
		if(level > curMaxDungeonId + 1) {
			yield break;
		}


        yield return CmdTarget.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("EnterCombatDlg",""));
		DlgMgr.SendMsg("EnterCombatDlg", null, UICtlMsg.CM_CALL_METHOD, "SetDungeonLevel", level);
		maxCanEnterDungeon = MeMgr.Instance.GetMaxCanEnterDungeonId();
	}

	/// <summary>
	/// Drags shorter than 80 horizontal units are ignored; a leftward drag moves forward and a
	/// rightward drag moves back.
	/// </summary>
	public CtlMsgObject OnDrag(object param, object paramEx) {
		if(isMoving) {
			return null;
		}
		var delta = UICamera.currentTouch.totalDelta;
		var dragX = delta.x;
		if(Mathf.Abs(dragX) < 80) {
			return null;
		}

		if(dragX < 0) {//left
			OnNextPageBtn(null, null);
		} else {
			OnLastPageBtn(null, null);
		}
		return null;
	}

	/// <summary>
	/// Closing brings back the dialog named in MainDlg.curShowDlg, or opens MainLoginDlg when none
	/// is recorded.
	/// </summary>
	public CtlMsgObject OnBackBtn(object param, object paramEx) {
		Cleanup();
		if(false == string.IsNullOrEmpty(MainDlg.curShowDlg)) {
			DlgMgr.SendMsg(MainDlg.curShowDlg, null, UICtlMsg.CM_SET_VISIBLED, true);
		} else {
			MainDlg.OpenDlg("MainLoginDlg");
		}
		return null;
	}

    /// <summary>
    /// Animates the slot of curMaxDungeonId, found through the container that holds its page.
    /// </summary>
    public void EnableNewDungeon(){
		if(false == IsNewDungeond()){
			return;
		}
		int newDungeonId = curMaxDungeonId;
		int page = GetShowPage(GetPageNumByDungeonId(newDungeonId));
		PlayAni(page, newDungeonId);
    }

    /// <summary>
    /// A stored maximum of 0 means no earlier visit, so nothing counts as new.
    /// </summary>
    private bool IsNewDungeond() {
		//MeMgrs中记录的属于更新后的数据(如挑战技术简历记录的关卡ID就是挑战后的ID)，需要比maxCanEnterDungeon中记录的数据大才是由新开放关卡
        return maxCanEnterDungeon > 0 && maxCanEnterDungeon < MeMgr.Instance.GetMaxCanEnterDungeonId();
    }

    /// <summary>
    /// Grays the level's button, hides NewSprite and plays the fog frames once at 10 frames per
    /// second; when they finish, the button and path are restored, NewSprite is shown, and the
    /// previous maximum's NewDungeon marker is hidden, except for a page's first slot. preDungeonId
    /// keeps the old maximum for that callback, because the last line overwrites the stored value,
    /// which also stops the animation from playing again.
    /// </summary>
    private void PlayAni(int page, int dungeonId) {
        int index = (dungeonId - 1) % LEVEL_COUNT;
        string cmdIdStr = string.Format("{0}/{1:D2}", page, index);
        var dungeon = GetCmdTarget(cmdIdStr);
        var newDungeon = FindNewDungeon(dungeon, page, index);
        var newSprite = newDungeon.GetCmdTarget("NewSprite");
        var fogSprite = newDungeon.GetCmdTarget("FogSprite");
        string btnName = string.Format("Btn{0}_{1:D2}", page, index);
        dungeon.SendMsg(btnName, UICtlMsg.BM_SET_GRAY, true);
        newSprite.Visibled = false;
        UISpriteAnimationEx uiAni = fogSprite.GetComponent<UISpriteAnimationEx>();
        uiAni.namePrefix = "fog";
        uiAni.loop = false;
        uiAni.framesPerSecond = 10;
        uiAni.playCount = 1;
        int preDungeonId = maxCanEnterDungeon;
        uiAni.onFinish = () => {
            if(index != 0){
                int pageClear = (preDungeonId - 1) % LEVEL_COUNT;
                string clearStr = string.Format("{0}/{1:D2}/NewDungeon", GetShowPage(GetPageNumByDungeonId(preDungeonId)), pageClear);
                SendMsg(clearStr, UICtlMsg.CM_SET_VISIBLED, false);
            }

            dungeon.SendMsg(btnName, UICtlMsg.BM_SET_GRAY, false);
            dungeon.SendMsg("StarBack ( Sprite )", UICtlMsg.SPM_SET_NORMAL, 0);
            SendMsg(string.Format("{0}/{1}Path/Path{2} ( Sprite )", page, page, index), UICtlMsg.CM_SET_VISIBLED, true);
            newSprite.Visibled = true;
            fogSprite.Visibled = false;
        };
        uiAni.Reset();
        maxCanEnterDungeon = MeMgr.Instance.GetMaxCanEnterDungeonId();
    }

	/// <summary>
	/// Reuses the slot's NewDungeon child or creates it. NewSprite is placed at the lower-right
	/// corner of the star background plus offset, and FogSprite at the bottom centre of the level
	/// button.
	/// </summary>
	private CmdTarget FindNewDungeon(CmdTarget dungeon, int page, int index) {
		CmdTarget newDungeon = dungeon.GetCmdTarget("NewDungeon");
        if(newDungeon == null) {
            newDungeon = CreateCmdTarget("NewDungeon", dungeon);
		} else {
			newDungeon.Visibled = true;
		}
		CmdTarget starBack = dungeon.GetCmdTarget("StarBack ( Sprite )");
		CmdTarget idxBtn = dungeon.GetCmdTarget(string.Format("Btn{0}_{1:D2}", page, index));

		newDungeon.GetCmdTarget("NewSprite").Pos = starBack.Pos + new Vector2 (starBack.Size.x / 2, -(starBack.Size.y/2)) + offset;
		newDungeon.GetCmdTarget("FogSprite").Pos = idxBtn.Pos + new Vector2(0, -(idxBtn.Size.y/2));
        
		return newDungeon;

	}

	/// <summary>
	/// Acts only when the dialog is visible and the maximum has changed. The page is redrawn if the
	/// new maximum is on the current page; otherwise the view moves one page forward, and the new
	/// level is animated in either case.
	/// </summary>
	public void HookMsgUpdatePlayerInfo(int msgNo) {
		if(!Visibled) {
			return;
		}
		int maxCanEnter = MeMgr.Instance.GetMaxCanEnterDungeonId();
		if(maxCanEnter == curMaxDungeonId) {
			return;
		}
		curMaxDungeonId = maxCanEnter;
		int page = GetPageNumByDungeonId(maxCanEnter);
		if(curPage == page) {
			SetDlgInfo(page);
		} else {
			MovePage(true);
		}
		EnableNewDungeon();
	}


}
