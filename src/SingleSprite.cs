/*
 * Creates five hidden prompt sprites under a shared parent object and shows, hides or animates
 * them during a fight. Start publishes the component through the static Instance and finds the
 * parent, after which CreateSomeSingleSprite builds each sprite with its own RuneAction
 * controller. Most show methods queue a new ParSequence on SeqMgr that plays a named RuneAction
 * tree. The turn tip and the combo sprite are instead moved into the fight UI camera's space from
 * a board position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;

/// <summary>
/// 文字动画控制器
/// </summary>
public class SingleSprite : MonoBehaviour
{
	private GameObject singleSprites;
	//开始交战
	private OtherAniObject startCombat;
	//加回合提示
	private OtherAniObject comboSprite;
	//非法移动
	private OtherAniObject illegalMoveSprite;
	//轮到对手出招
	private OtherAniObject otherTurnSprite;
    //轮到对手出招-其他界面提示
    private OtherAniObject otherTurnTipSprite;

	public static SingleSprite Instance=null;

	/// <summary>
	/// Spot where every sprite is created, and where IllegalMove, OtherTurn and StartCombat put
	/// their sprite back before showing it.
	/// </summary>
	private float xoffest = 420;
	private float yoffest = 500;

	void Start()
	{
		Init ();
	}

	/// <summary>
	/// CreateSomeSingleSprite must run after this, because every sprite is parented to
	/// singleSprites.
	/// </summary>
	void Init()
	{
		Instance = this;
		singleSprites= U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("-SingleSprite");
		
	}

	/// <summary>
	/// Unlike the others, the turn-tip sprite goes on the UI layer at a small fixed scale, the same
	/// layer and scale CalcComboPos gives comboSprite.
	/// </summary>
	public void CreateSomeSingleSprite()
	{
		comboSprite = loadSingleSprite<OtherAniObject>("OtherAniObject", "AddRound00006", xoffest, yoffest);
		comboSprite.name="comboSprite";
		startCombat = loadSingleSprite<OtherAniObject>("OtherAniObject", "00021", xoffest, yoffest);
		startCombat.name="startCombat";
		illegalMoveSprite = loadSingleSprite<OtherAniObject>("OtherAniObject", "00027", xoffest, yoffest);
		illegalMoveSprite.name="illegalMoveSprite";
		otherTurnSprite = loadSingleSprite<OtherAniObject>("OtherAniObject", "00026", xoffest, yoffest);
		otherTurnSprite.name="otherTurnSprite";
        otherTurnTipSprite = loadSingleSprite<OtherAniObject>("OtherAniObject", "00131", xoffest, yoffest);
        otherTurnTipSprite.name = "otherTurnTipSprite";
        otherTurnTipSprite.layerName = "UI";
        otherTurnTipSprite.transform.localScale = new Vector3(0.003125f,0.003125f,0.003125f);
	}

	public void DestroySingleSprite()
	{
		tk2dxNS.tk2dx.DestroyObject(comboSprite);
		tk2dxNS.tk2dx.DestroyObject(startCombat);
		tk2dxNS.tk2dx.DestroyObject(illegalMoveSprite);
		tk2dxNS.tk2dx.DestroyObject(otherTurnSprite);
        tk2dxNS.tk2dx.DestroyObject(otherTurnTipSprite);
	}



	/// <summary>
	/// Passes zero width and height, which the full overload takes as a request to keep the
	/// sprite's own pixel size.
	/// </summary>
	T loadSingleSprite<T>(string type, string name, float x, float y) where T : U2DBaseSprite
	{
		return loadSingleSprite<T> (type, name, x, y, 0, 0);
	}

    /// <summary>
    /// Builds the sprite from the fight collection, gives it its own RuneAction controller,
    /// parents, positions and sizes it, and leaves it hidden. Only a 0 x 0 request uses
    /// MakePixelPerfect; any other pair, even one with a single zero side, goes through
    /// SetSpriteSize.
    /// </summary>
    T loadSingleSprite<T>(string type, string name, float x, float y, float w, float h) where T : U2DBaseSprite
	{

		T Tsprite = tk2dxNS.tk2dx.CreateSprite<T>(type, name);
		Tsprite.AddController(new RuneAction());
		tk2dxNS.tk2dx.SpriteChildOf(singleSprites, Tsprite);
		Tsprite.SetSprite(GlobalFunction.GetFightCollectionData(), name);
		tk2dxNS.tk2dx.SetSpritePosition(Tsprite, new Vector2(x, y));
        if (w == 0 && h == 0)
        {
            Tsprite.MakePixelPerfect();
        }
        else
        {
            tk2dxNS.tk2dx.SetSpriteSize(Tsprite, new Vector2(w, h));
        }
        Tsprite.visible = false;

        return Tsprite;
	}

	/// <summary>
	/// The parameter called name is passed as the CreateSprite type, and the sprite name is fixed
	/// to AttackFlag; the size is a fixed 161 x 590, and the sprite starts disabled.
	/// </summary>
	U2DSlicedSprite createScale9Sprite(string name, float x, float y)
	{
		U2DSlicedSprite sprite = tk2dxNS.tk2dx.CreateSprite<U2DSlicedSprite>(name, "AttackFlag");
		tk2dxNS.tk2dx.SpriteChildOf(singleSprites, sprite);
		sprite.AddController(new RuneAction());
		tk2dxNS.tk2dx.SetSpritePosition(sprite, new Vector2(x, y));
		tk2dxNS.tk2dx.SetSpriteSize(sprite, new Vector2(161, 590));
		tk2dxNS.tk2dx.SetSpriteEnable(sprite, false);

		return sprite;
	}


	/// <summary>
	/// preSeq gets CalcComboPos, which places comboSprite from the rune lists, and aniParSeq plays
	/// the AddRound tree and its sound. The Hashtable key must match the one CalcComboPos reads
	/// back.
	/// </summary>
	public void ComboDestroyAni(bool addRoundTip,int num,List<AddPolarInfo> addPolorList, ParSequence preSeq, ParSequence aniParSeq)
    {
		Hashtable table = new Hashtable ();
		table.Add ("addPolorList", addPolorList);

		//算中心点
		preSeq.Add (-1, new ActionChangeData (CalcComboPos, table));

		//可以显示combo动画
		aniParSeq.Add(-1, new ActionSpriteNoWait(comboSprite, "AddRound"));
		aniParSeq.Add(-2, new ActionSound("add-round"));
    }

	public void IllegalMove()
	{
		ParSequence rootSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();

		tk2dxNS.tk2dx.SetSpritePosition(illegalMoveSprite, new Vector2(xoffest,yoffest));
		// The ShowSingleSprite tree hides the sprite again after its wait, so nothing else has to
		// clear it.
		rootSeq.Add(-1, new ActionSpriteNoWait(illegalMoveSprite, "ShowSingleSprite"));
		rootSeq.Add(-2, new ActionSound("invalid-move"));
	}

	public void MyTurn()
	{
		ParSequence rootSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();
		// Ends what OtherTurn shows, since AlwaysShowSingleSprite has no Hide step of its own.
		rootSeq.Add(-1, new ActionSprite(otherTurnSprite, "Hide"));
	}

	public void OtherTurn()
	{
		ParSequence rootSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();

		tk2dxNS.tk2dx.SetSpritePosition(otherTurnSprite, new Vector2(xoffest,yoffest));
		rootSeq.Add(-1, new ActionSpriteNoWait(otherTurnSprite, "AlwaysShowSingleSprite"));
	}

    public void ShowOtherTurnTip(ShowRune rune)
    {
        // Maps the rune's world position through the tk2dCamera to screen space, then through the
        // fight UI camera back to world space, and sets depth 0.02 from the FightDlg transform.
        // The empty action means the overload below only shows the sprite.
        var worldPos = U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("Fight UI Root (2D)/Camera").camera.ScreenToWorldPoint(U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("tk2dCamera").camera.WorldToScreenPoint(rune.position));
        CmdTarget target = DlgMgr.GetCmdTarget("FightDlg");
        Transform targetTrans = (Transform)target;
        var depth = targetTrans.position.z - 0.02f; // 在UI的层级前面
        ShowOtherTurnTip(new Vector3(worldPos.x, worldPos.y, depth), string.Empty);
    }

    public void ShowOtherTurnTip(Vector3 pos, string action)
    {
        // Offsets the tip from the given point by its own size divided by 640. A non-empty action
        // stops what the controller is running and starts the named one; without a RuneAction
        // controller, the sprite is still shown.
        otherTurnTipSprite.position = (Vector2)pos + otherTurnTipSprite.size / 640;
        otherTurnTipSprite.depth = pos.z;
        otherTurnTipSprite.visible = true;
        otherTurnTipSprite.alpha = 1;
        if (!string.IsNullOrEmpty(action))
        {
            var ctrl = otherTurnTipSprite.Controller(typeof(RuneAction)) as U2DActionController;
            if (ctrl != null)
            {
                ctrl.Stop();
                ctrl.Run(action);
            }
        }
    }

    public void HideOtherTurnTip()
    {
        if (otherTurnTipSprite.visible)
        {
            otherTurnTipSprite.visible = false;
        }
    }

	public void StartCombat()
	{
		ParSequence rootSeq = U2D.DesignPattern.Singleton<SeqMgr>.Instance.StartNewParSeq();

		//战斗开始
		tk2dxNS.tk2dx.SetSpritePosition(startCombat, new Vector2(xoffest,yoffest));
		rootSeq.Add(-1, new ActionSprite(startCombat, "ShowSingleSprite"));
	}

	public void GameOver()
	{
		// Hides all five sprites directly, outside any queued sequence.
		comboSprite.visible = false;
		startCombat.visible = false;
		illegalMoveSprite.visible = false;
		otherTurnSprite.visible = false;
        otherTurnTipSprite.visible = false;
	}

	void CalcComboPos(Hashtable table)
	{
		// Takes the first polar entry with at least four runes; when none has four, runeIndexList
		// stays null and is passed on as null to CalcRuneListCenterPos.
		List<AddPolarInfo> addPolorList = table ["addPolorList"] as List<AddPolarInfo>;

		List<int> runeIndexList = null;
		foreach (AddPolarInfo addPolor in addPolorList)
		{
			if (addPolor.runeList.Count >= 4)
			{
				runeIndexList = addPolor.runeList;
				break;
			}
		}
		Vector2 comboPoint = GlobalFunction.CalcRuneListCenterPos(runeIndexList);

		//动画
		Vector3 comboCenterScreenPoint = U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take ("Fight UI Root (2D)/Camera").camera.ScreenToWorldPoint (U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take ("tk2dCamera").camera.WorldToScreenPoint (comboPoint));

		//UI
		CmdTarget target = DlgMgr.GetCmdTarget("FightDlg");
		Transform targetTrans = (Transform)target;

		float scrouce = targetTrans.position.z - 0.02f;

		// Places comboSprite on the UI layer at the converted centre, at the turn tip's scale,
		// with depth 0.02 from the FightDlg transform.
		comboSprite.transform.localScale = new Vector3(0.003125f,0.003125f,0.003125f);
		comboSprite.position = comboCenterScreenPoint;
		comboSprite.depth = scrouce;
		comboSprite.layerName = "UI";
	}

	void OnDestroy()
	{
		// Clears the static reference, so Instance does not point at a destroyed component.
		Instance = null;
	}
}
