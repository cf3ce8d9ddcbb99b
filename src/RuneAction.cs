/*
 * Registers a fixed table of named sprite actions and named action trees on a U2DActionController,
 * so a sprite carrying this controller can be played by name. Actions builds the leaf actions:
 * grid moves measured in 76.5-unit steps, visibility, depth and alpha changes, and one scale
 * change. ActionTrees then chains those leaf names into sequences that show a sprite, wait, and
 * then hide or destroy it. Tree steps refer to actions by string, so each name used in ActionTrees
 * has to match one registered in Actions.
 */
using UnityEngine;
using Easing = U2D.Extension.Tween.Ease;

public class RuneAction : U2DActionController
{
	private Component scriptComponent;

	// 动作速度
	private float configSpeed;


	/// <summary>
	/// Size of one grid step on each axis; every directional move below is a whole multiple of it,
	/// e.g. MoveLeft3 shifts x by -3 * 76.5 = -229.5.
	/// </summary>
	private float posOffsetX = 76.5f;
	private float posOffsetY = 76.5f;

	public RuneAction(Component scriptComponent)
	{
		this.scriptComponent = scriptComponent;

		//从配置表中获取播放帧时间
		configSpeed = float.Parse (U2D.DesignPattern.Singleton<GameConfigMgr>.Instance.GetConfig ("spritePlaySpeed"));
		// A value that parses to zero falls back to 0.5; a null or non-numeric string makes
		// float.Parse throw before this check is reached.
		if (configSpeed == 0) {
			configSpeed=0.5f;
		}
	}

	/// <summary>
	/// SingleSprite attaches its controllers through this constructor, so their ScriptComponent is
	/// null.
	/// </summary>
	public RuneAction() : this(null)
	{
	}

	public Component ScriptComponent
	{
		get { return scriptComponent; }
	}

	/// <summary>
	/// Base registrations run first, then this class adds its own named leaf actions, each built
	/// once here.
	/// </summary>
	protected override void Actions()
	{
		base.Actions();

		// Eight grid steps down, 8 * 76.5 = 612 units, over 0.8 s with U2DEaseDown.
		Add("MoveBottom8", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 8), 0.8f,new U2DEaseDown()));

		// A 5-unit nudge in 0.01 s; the two are opposite, so running one after the other returns
		// the sprite to its start.
		Add("MoveTopBounce", new U2DActionMoveBy(new Vector2(0, 5), 0.01f, Easing.U2DEasing.Linear));
		Add("MoveBottomBounce", new U2DActionMoveBy(new Vector2(0, -5), 0.01f, Easing.U2DEasing.Linear));

		// Single-step moves in eight directions, each 0.2 s and linear; the diagonals shift both
		// axes at once, e.g. MoveTopRight by (76.5, 76.5).
		Add("MoveLeft", new U2DActionMoveBy(new Vector2(-1 * posOffsetX, 0), 0.2f, Easing.U2DEasing.Linear));
		Add("MoveRight", new U2DActionMoveBy(new Vector2(posOffsetX, 0), 0.2f, Easing.U2DEasing.Linear));
		Add("MoveTop", new U2DActionMoveBy(new Vector2(0, posOffsetY), 0.2f, Easing.U2DEasing.Linear));
		Add("MoveBottom", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY), 0.2f, Easing.U2DEasing.Linear));
		Add("MoveTopLeft", new U2DActionMoveBy(new Vector2(-1 * posOffsetX, posOffsetY), 0.2f, Easing.U2DEasing.Linear));
		Add("MoveTopRight", new U2DActionMoveBy(new Vector2(posOffsetX, posOffsetY), 0.2f, Easing.U2DEasing.Linear));
		Add("MoveBottomLeft", new U2DActionMoveBy(new Vector2(-1 * posOffsetX, -1 * posOffsetY), 0.2f, Easing.U2DEasing.Linear));
		Add("MoveBottomRight", new U2DActionMoveBy(new Vector2(posOffsetX, -1 * posOffsetY), 0.2f, Easing.U2DEasing.Linear));
		Add("MoveTopLeft", new U2DActionMoveBy(new Vector2(-1 * posOffsetX, posOffsetY), 0.2f, Easing.U2DEasing.Linear));

		// Instant changes with no duration: visibility, draw depth and alpha; ToFront1 sets a
		// depth one unit away from ToFront's -100.
		Add("ShowAni", new U2DActionSetVisible(true));
		Add("Hide", new U2DActionSetVisible(false));
		Add("ToFront", new U2DActionDepth(-100));
		Add("ToFront1", new U2DActionDepth(-101));
		Add("SingleSpriteInitShow", new U2DActionAlpha(1));
		Add("SingleSpriteMove", new U2DActionMoveBy(new Vector2(0, 100), 0.8f, Easing.U2DEasing.Linear));

		Add("NumberAlpha", new U2DActionAlpha(1));
		// The trees run this after a wait and before Hide or Destroy.
		Add("NumberTween", new U2DActionTweenAlpha(0f, 0.4f, Easing.U2DEasing.Linear));
		Add("NumberMove", new U2DActionMoveBy(new Vector2(0, -100), 0.8f, Easing.U2DEasing.Linear));
		Add("NumberInitShow", new U2DActionAlpha(1));

		// Number drifts of 50 units over 0.8 s, down for AngerDown and LifeNumDown, up for
		// LifeNumUp.
		Add("AngerDown", new U2DActionMoveBy(new Vector2(0, -50), 0.8f, Easing.U2DEasing.Linear));
		Add("LifeNumUp", new U2DActionMoveBy(new Vector2(0, 50), 0.8f, Easing.U2DEasing.Linear));
		Add("LifeNumDown", new U2DActionMoveBy(new Vector2(0, -50), 0.8f, Easing.U2DEasing.Linear));

		// MoveTopN travels N * 76.5 units in N * 0.1 s, so every variant keeps the same 765 units
		// per second; e.g. MoveTop4 covers 306 units in 0.4 s.
		Add("MoveTop1", new U2DActionMoveBy(new Vector2(0, 1 * posOffsetY), 0.1f, Easing.U2DEasing.Linear));
		Add("MoveTop2", new U2DActionMoveBy(new Vector2(0, 1 * posOffsetY * 2), 0.2f, Easing.U2DEasing.Linear));
		Add("MoveTop3", new U2DActionMoveBy(new Vector2(0, 1 * posOffsetY * 3), 0.3f, Easing.U2DEasing.Linear));
		Add("MoveTop4", new U2DActionMoveBy(new Vector2(0, 1 * posOffsetY * 4), 0.4f, Easing.U2DEasing.Linear));
		Add("MoveTop5", new U2DActionMoveBy(new Vector2(0, 1 * posOffsetY * 5), 0.5f, Easing.U2DEasing.Linear));
		Add("MoveTop6", new U2DActionMoveBy(new Vector2(0, 1 * posOffsetY * 6), 0.6f, Easing.U2DEasing.Linear));
		Add("MoveTop7", new U2DActionMoveBy(new Vector2(0, 1 * posOffsetY * 7), 0.7f, Easing.U2DEasing.Linear));
		Add("MoveTop8", new U2DActionMoveBy(new Vector2(0, 1 * posOffsetY * 8), 0.8f, Easing.U2DEasing.Linear));
		Add("MoveTop9", new U2DActionMoveBy(new Vector2(0, 1 * posOffsetY * 9), 0.9f, Easing.U2DEasing.Linear));

		// Downward counterparts with U2DEaseDown and the same N-step, N * 0.1 s pattern, e.g.
		// MoveBottom9 drops 688.5 units in 0.9 s.
		Add("MoveBottom1", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY), 0.1f, new U2DEaseDown()));
		Add("MoveBottom2", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 2), 0.2f, new U2DEaseDown()));
		Add("MoveBottom3", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 3), 0.3f, new U2DEaseDown()));
		Add("MoveBottom4", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 4), 0.4f, new U2DEaseDown()));
		Add("MoveBottom5", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 5), 0.5f, new U2DEaseDown()));
		Add("MoveBottom6", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 6), 0.6f, new U2DEaseDown()));
		Add("MoveBottom7", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 7), 0.7f, new U2DEaseDown()));
		Add("MoveBottom8", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 8), 0.8f, new U2DEaseDown()));
		Add("MoveBottom9", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 9), 0.9f, new U2DEaseDown()));

		// Horizontal counterparts, linear: MoveLeftN shifts x by -N * 76.5 and MoveRightN by +N *
		// 76.5, over N * 0.1 s.
		Add("MoveLeft1", new U2DActionMoveBy(new Vector2(-1 * posOffsetX, 0), 0.1f, Easing.U2DEasing.Linear));
		Add("MoveLeft2", new U2DActionMoveBy(new Vector2(-1 * posOffsetX * 2, 0), 0.2f, Easing.U2DEasing.Linear));
		Add("MoveLeft3", new U2DActionMoveBy(new Vector2(-1 * posOffsetX * 3, 0), 0.3f, Easing.U2DEasing.Linear));
		Add("MoveLeft4", new U2DActionMoveBy(new Vector2(-1 * posOffsetX * 4, 0), 0.4f, Easing.U2DEasing.Linear));
		Add("MoveLeft5", new U2DActionMoveBy(new Vector2(-1 * posOffsetX * 5, 0), 0.5f, Easing.U2DEasing.Linear));
		Add("MoveLeft6", new U2DActionMoveBy(new Vector2(-1 * posOffsetX * 6, 0), 0.6f, Easing.U2DEasing.Linear));
		Add("MoveLeft7", new U2DActionMoveBy(new Vector2(-1 * posOffsetX * 7, 0), 0.7f, Easing.U2DEasing.Linear));
		Add("MoveLeft8", new U2DActionMoveBy(new Vector2(-1 * posOffsetX * 8, 0), 0.8f, Easing.U2DEasing.Linear));
		Add("MoveLeft9", new U2DActionMoveBy(new Vector2(-1 * posOffsetX * 9, 0), 0.9f, Easing.U2DEasing.Linear));

		Add("MoveRight1", new U2DActionMoveBy(new Vector2(1 * posOffsetX, 0), 0.1f, Easing.U2DEasing.Linear));
		Add("MoveRight2", new U2DActionMoveBy(new Vector2(1 * posOffsetX * 2, 0), 0.2f, Easing.U2DEasing.Linear));
		Add("MoveRight3", new U2DActionMoveBy(new Vector2(1 * posOffsetX * 3, 0), 0.3f, Easing.U2DEasing.Linear));
		Add("MoveRight4", new U2DActionMoveBy(new Vector2(1 * posOffsetX * 4, 0), 0.4f, Easing.U2DEasing.Linear));
		Add("MoveRight5", new U2DActionMoveBy(new Vector2(1 * posOffsetX * 5, 0), 0.5f, Easing.U2DEasing.Linear));
		Add("MoveRight6", new U2DActionMoveBy(new Vector2(1 * posOffsetX * 6, 0), 0.6f, Easing.U2DEasing.Linear));
		Add("MoveRight7", new U2DActionMoveBy(new Vector2(1 * posOffsetX * 7, 0), 0.7f, Easing.U2DEasing.Linear));
		Add("MoveRight8", new U2DActionMoveBy(new Vector2(1 * posOffsetX * 8, 0), 0.8f, Easing.U2DEasing.Linear));
		Add("MoveRight9", new U2DActionMoveBy(new Vector2(1 * posOffsetX * 9, 0), 0.9f, Easing.U2DEasing.Linear));

		// Same distances and durations as MoveBottomN, but eased with U2DEaseBounceOutEx instead
		// of U2DEaseDown.
		Add("MoveBottom1BounceOutEx", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY), 0.1f, new U2DEaseBounceOutEx()));
		Add("MoveBottom2BounceOutEx", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 2), 0.2f, new U2DEaseBounceOutEx()));
		Add("MoveBottom3BounceOutEx", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 3), 0.3f, new U2DEaseBounceOutEx()));
		Add("MoveBottom4BounceOutEx", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 4), 0.4f, new U2DEaseBounceOutEx()));
		Add("MoveBottom5BounceOutEx", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 5), 0.5f, new U2DEaseBounceOutEx()));
		Add("MoveBottom6BounceOutEx", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 6), 0.6f, new U2DEaseBounceOutEx()));
		Add("MoveBottom7BounceOutEx", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 7), 0.7f, new U2DEaseBounceOutEx()));
		Add("MoveBottom8BounceOutEx", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 8), 0.8f, new U2DEaseBounceOutEx()));
		Add("MoveBottom9BounceOutEx", new U2DActionMoveBy(new Vector2(0, -1 * posOffsetY * 9), 0.9f, new U2DEaseBounceOutEx()));

		// single
		Add("Shrink3", new U2DActionSizeScale(new Vector2(3, 3), new Vector2(1, 1), 0.5f, Easing.U2DEasing.Linear));


	}

	/// <summary>
	/// Each Rune*Tree entry wraps a single one-step move from Actions.
	/// </summary>
	protected override void ActionTrees()
	{
		base.ActionTrees();
		Add("RuneMoveLeftTree", new U2DActionTree().Action("MoveLeft"));
		Add("RuneMoveRightTree", new U2DActionTree().Action("MoveRight"));
		Add("RuneMoveTopTree", new U2DActionTree().Action("MoveTop"));
		Add("RuneMoveBottomTree", new U2DActionTree().Action("MoveBottom"));
		Add("RuneMoveTopLeftTree", new U2DActionTree().Action("MoveTopLeft"));
		Add("RuneMoveTopRightTree", new U2DActionTree().Action("MoveTopRight"));
		Add("RuneMoveBottomLeftTree", new U2DActionTree().Action("MoveBottomLeft"));
		Add("RuneMoveBottomRightTree", new U2DActionTree().Action("MoveBottomRight"));

		// ShowOtherTurnTip and ShowSingleSprite both show the sprite, set alpha 1, wait 1, run
		// NumberTween and hide; only ShowSingleSprite also applies ToFront. AlwaysShowSingleSprite
		// has no Hide step, so its sprite stays up until something else hides it, as
		// SingleSprite.MyTurn does.
		Add("ShowOtherTurnTip", new U2DActionTree().Action("ShowAni").FollowedBy("SingleSpriteInitShow").Wait(1).FollowedBy("NumberTween").FollowedBy("Hide"));
		Add("ShowSingleSprite", new U2DActionTree().Action("ShowAni").FollowedBy("ToFront").FollowedBy("SingleSpriteInitShow").Wait(1).FollowedBy("NumberTween").FollowedBy("Hide"));
		Add("AlwaysShowSingleSprite", new U2DActionTree().Action("ShowAni").FollowedBy("ToFront").FollowedBy("SingleSpriteInitShow"));

		// In the number trees, the move, show and alpha-1 steps are joined with And, followed by
		// ToFront, a 0.4 wait and NumberTween; they end with Destroy instead of Hide.
		Add("AngerNumber", new U2DActionTree().Action("NumberMove").And("ShowAni").And("NumberAlpha").FollowedBy("ToFront").Wait(0.4f).FollowedBy("NumberTween").Destroy());
		Add("SmallAngerNumber", new U2DActionTree().Action("AngerDown").And("ShowAni").And("NumberAlpha").FollowedBy("ToFront").Wait(0.4f).FollowedBy("NumberTween").Destroy());
		Add("LifeNumUp", new U2DActionTree().Action("LifeNumUp").And("ShowAni").And("NumberAlpha").FollowedBy("ToFront").Wait(0.4f).FollowedBy("NumberTween").Destroy());
		Add("LifeNumDown", new U2DActionTree().Action("LifeNumDown").And("ShowAni").And("NumberAlpha").FollowedBy("ToFront").Wait(0.4f).FollowedBy("NumberTween").Destroy());

		// One step out and back: HeroHit goes left first, MonsterHit goes right first.
		Add("HeroHit", new U2DActionTree().Action("MoveLeft").FollowedBy("MoveRight"));
		Add("MonsterHit", new U2DActionTree().Action("MoveRight").FollowedBy("MoveLeft"));

		// Both show the sprite, set its depth, wait 1 and end with Destroy; ComboShow_Num differs
		// only by using ToFront1.
		Add("ComboShow", new U2DActionTree().Action("ShowAni").FollowedBy("ToFront").Wait(1).Destroy());
		Add("ComboShow_Num", new U2DActionTree().Action("ShowAni").FollowedBy("ToFront1").Wait(1).Destroy());
		// Joins show and alpha 1 with Shrink3, which is built from scales (3, 3) and (1, 1) over
		// 0.5 s, then waits 0.5 and hides; SingleSprite plays this tree on comboSprite.
		Add("AddRound", new U2DActionTree().Action("ShowAni").And("SingleSpriteInitShow").And("Shrink3").Wait(0.5f).FollowedBy("Hide"));

	}



}
