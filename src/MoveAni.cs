/*
 * Node that flies a rune sprite from its rune on the board to a target in the fight dialog. The
 * first Running call converts the rune's position into dialog-local space and builds a hidden
 * sprite, moved by NcSimulate and carrying a trail. A later frame enables that sprite and marks
 * the node ended straight away. When the simulation finishes, the sprite is destroyed, FightDlg
 * receives message 26 and onFinish runs.
 */
using System.Collections;
using U2D;
using U2D.DesignPattern;
using U2D.Model;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using tk2dxNS;
using UnityEngine;

class MoveAni : ExecuteNode
{
    private bool me;
    private int runeId;
    private string runePolar;
    private Camera renderCamera;
    private Transform dlgTrans;
    private int comboIndex;

    public delegate void OnFinish();
    public OnFinish onFinish;

    private U2DSprite animator = null;
    private bool isInit = false;
    private long startFrame;

    public MoveAni( bool me, int runeId, string polar, int comboIndex )
    {
        this.me = me;
        this.runeId = runeId;
        this.dlgTrans = DlgMgr.GetCmdTarget( "FightDlg" ).GetComponent< Transform >();
        this.runePolar = polar;
        this.comboIndex = comboIndex;

        renderCamera = Singleton< ProjectObjectMgr >.Instance.Take( "Fight UI Root (2D)/Camera" ).camera;
        this.isInit = false;
    }

    public override void Running()
    {
        if( !isInit )
        {
            isInit = true;

            Vector3 startPos = GetStartPos();
            // The rune's world position is projected through the tk2dCamera to screen space,
            // brought back to world space through the fight UI camera, and then converted into the
            // dialog's local space.
            startPos = dlgTrans.InverseTransformPoint(renderCamera.camera.ScreenToWorldPoint( Singleton<ProjectObjectMgr>.Instance.Take("tk2dCamera").camera.WorldToScreenPoint( startPos )));
            Vector3 endPos = GetEndPos();
            // Both ends share one local z, taken from a point 0.02 below the dialog's world z, so
            // the sprite sits at a fixed depth.
            startPos.z = endPos.z = dlgTrans.InverseTransformPoint( new Vector3( 0, 0, dlgTrans.position.z - 0.02f ) ).z;

            // A zero end position means no target was found; in that case no animator is created
            // and Running simply ends the node.
            if( Vector3.zero != GetEndPos() )
                animator = CreateAnimator( startPos, endPos );
        }

        // startFrame is set only in CreateAnimator, so enabling the sprite waits until a frame
        // after it was created.
        if( Singleton<SeqMgr>.Instance.getCurFrame() == startFrame )
            return;

        RunAnimator();

        // The node reports ended as soon as the animation starts; the flight itself completes
        // later through NcSimulate's m_onFinish.
        _start = true;
        _isEnd = true;
    }

    /// <summary>
    /// Turns on the simulation, the trail and the sprite that CreateAnimator left disabled.
    /// </summary>
    public void RunAnimator()
    {
        if( animator != null )
        {
            NcSimulate sim = animator.gameObject.GetComponent< NcSimulate >();
            if( sim != null )
            {
                sim.Init();
                sim.enabled = true;
            }

            TrailRenderer tr = animator.gameObject.GetComponent<TrailRenderer>();
            if (tr != null)
                tr.enabled = true;

            animator.gameObject.SetActive(true);
        }
    }

    public U2DSprite CreateAnimator( Vector3 startPos, Vector3 endPos )
    {
        startFrame = Singleton< SeqMgr >.Instance.getCurFrame();

        U2DSpriteCollectionData spriteColData = GlobalFunction.GetFightCollectionData();
        U2DSprite moveAni = tk2dx.CreateSprite< U2DSprite >("tk2dRuneMove");
        tk2dx.SpriteChildOf(dlgTrans, moveAni);
        moveAni.transform.localScale = Vector3.one;

        tk2dx.SetSpritePosition(moveAni, startPos);
        moveAni.SetSprite(spriteColData, runePolar);
        tk2dx.SetSpriteDepth(moveAni, startPos.z);

        tk2dx.SetSpriteSize(moveAni, new Vector2(64, 64));
        tk2dx.SetSpriteLayer(moveAni, "UI");
        tk2dx.SetSpriteEnable(moveAni, false);

        // The target name is read now and captured for use by the finish callback.
        string targetName = GetTarget().name;
        NcSimulate sim = moveAni.GetComponent< NcSimulate >();
        sim.m_StartPos = startPos;
        sim.m_EndPos = endPos;
        sim.m_fSpeed = 300;
        sim.m_fa = 800f;
        sim.m_Mode = NcSimulate.MODE_TYPE.MT_TRACKING_AS_POS;
        // Each simulation step writes the new position onto the sprite and returns true.
        sim.m_onUpdatePos = delegate( GameObject gameObject, Vector2 newPos )
        {
            U2DSprite U2DSprite = gameObject.GetComponent< U2DSprite >();
            U2DSprite.position = newPos;
            return true;
        };

        sim.m_onFinish = delegate( GameObject gameObject )
        {
            U2DHelper.Instance.StartCoroutine( CoroutineDestroy( moveAni ) );

            // An attack rune wakes the attack animation for this combo index; any other rune asks
            // FightDlg to play the move animation on the target.
            if ("attack" == runePolar)
            {
                DlgMgr.SendMsg("FightDlg", null, 26, "WakeAttackAni", comboIndex);
            }
            else
            {
                DlgMgr.SendMsg("FightDlg", null, 26, "PlayMoveAni", targetName);
            }

            if( onFinish != null )
                onFinish();
        };

        string spriteName = "t" + runePolar;
        Material material = spriteColData.GetSpriteMaterial( spriteName );
        Vector2[] uvs = spriteColData.GetSpriteUVs( spriteName );

        sim.enabled = false;
        UIRoot uiRoot = Singleton< ProjectObjectMgr >.Instance.Take("Fight UI Root (2D)").GetComponent< UIRoot >();
        TrailRenderer tr = moveAni.GetComponent< TrailRenderer >();

        if( tr.material != null )
        {
            Shader shader = Shader.Find("Unlit/Transparent Colored");
            tr.material = new Material(shader);
            tr.material.mainTexture = material.mainTexture;
        }

        // The trail texture is cropped to the sprite named "t" plus the polar: its offset comes
        // from the first UV, and its scale from the span between the first and fourth UVs.
        tr.material.mainTextureOffset = uvs[0];
        tr.material.mainTextureScale = uvs[3] - uvs[0];

        tr.time = 0.6f;
        // The start width is 40 divided by the UI root's active height, e.g. 40 / 640 = 0.0625,
        // and the trail tapers to zero over 0.6 seconds.
        tr.startWidth = 40f / uiRoot.activeHeight;
        tr.endWidth = 0;
        tr.enabled = false;

        // When me is true this takes the local combat player's Id, otherwise its OpponentId; that
        // player supplies the final polar value for the label tween.
        int playerId = ( me )? Singleton< CombatRoomMgr >.Instance.GetRoom().GetCombatPlayer().Id : Singleton< CombatRoomMgr >.Instance.GetRoom().GetCombatPlayer().OpponentId;
        ShowPlayer player = (CustomCharacter.GetCustomCharacter( playerId ) as ShowPlayer);

        if( runePolar != "attack" )
        {
            // For non-attack runes, onFinish is set to tween the HeroTotalPolar or
            // MonsterTotalPolar label from its current text to the player's PolarValue for this
            // polar over 0.3 seconds.
            onFinish = () =>
            {
                string path = (me)? "FightDlg/HeroTotalPolar/Hero" + runePolar : "FightDlg/MonsterTotalPolar/monster" + runePolar;
                Label polarLabel = DlgMgr.GetCmdTarget< U2D.ViewModel.Dlgs.Ctrls.Label >( path );
                if( polarLabel == null ) return;
                TweenNumber tn = polarLabel.GetComponent< TweenNumber >();
                // If a number tween is already running on the label, the new tween starts only
                // when that one finishes, so the two tweens don't both write the label text.
                if( null != tn && tn.enabled )
                {
                    tn.onFinished = (tween) =>
                    {
                        tn = TweenNumber.Begin( polarLabel.GetComponent< Transform >().gameObject, 0.3f, int.Parse( polarLabel.Text ), player.PolarValue[runePolar] );
                        tn.onUpdateNumber = (factor,f,to) =>
                        {
                            polarLabel.Text = ( (int)Mathf.Lerp( (int)f, (int)to, factor ) ).ToString();
                        };
                    };
                }
                else
                {
                    tn = TweenNumber.Begin( polarLabel.GetComponent< Transform >().gameObject, 0.3f, int.Parse( polarLabel.Text ), player.PolarValue[runePolar] );
                    tn.onUpdateNumber = (factor,f,to) =>
                    {
                        polarLabel.Text = ( (int)Mathf.Lerp( (int)f, (int)to, factor ) ).ToString();
                    };
                }
            };
        }

        return moveAni;
    }

    private Vector3 GetStartPos()
    {
        ShowRune accepter = (ShowRune)CustomRune.GetCustomRune( runeId );
        if( null == accepter ) return Vector3.zero;
        return accepter.transform.position;
    }

    private Vector3 GetEndPos()
    {
        CmdTarget target = GetTarget();
        if( null != target ) return target.Pos;
        return Vector3.zero;
    }

    private CmdTarget GetTarget()
    {
        ShowRune accepter = (ShowRune)CustomRune.GetCustomRune( runeId );
        if( null == accepter ) return null;
        // The element classes and GODS fly to the polar sprite on the caster's own side. HEART and
        // LUCKY fly to monsterLifePro when me is true and to HeroLifePro otherwise. Any other
        // class has no target.
        switch( accepter.classId )
        {
            case ClassId.WOOD:
            case ClassId.FIRE:
            case ClassId.METAL:
            case ClassId.EARTH:
            case ClassId.WATER:
            case ClassId.GODS:
                return (me)? DlgMgr.GetCmdTarget( "FightDlg", string.Format( "Hero{0}Sprite ( Sprite )", runePolar ) ) :
                             DlgMgr.GetCmdTarget( "FightDlg", string.Format( "monster{0}Sprite ( Sprite )", runePolar ) );
            case ClassId.HEART:
            case ClassId.LUCKY:
                return (me)? DlgMgr.GetCmdTarget( "FightDlg", "monsterLifePro" ) :
                             DlgMgr.GetCmdTarget( "FightDlg", "HeroLifePro" );
            default: return null;
        }
    }

    private IEnumerator CoroutineDestroy(U2DSprite otOb)
    {
        TrailRenderer tr = otOb.GetComponent<TrailRenderer>();
        tr.enabled = false;

        tk2dx.SetSpriteEnable(otOb, false);

        // The sprite and trail are hidden at once. Destruction waits for the trail time and is
        // skipped if the loaded level is no longer "Game".
        yield return new WaitForSeconds(tr.time);
        if ("Game" != Application.loadedLevelName)
        {
            yield break;
        }

        tk2dx.DestroyObject(otOb);
    }
}
