/*
 * Plays a short combat intro in which a general's portrait slides in from one side, pauses, slides
 * out and then closes the dialog. Create must run first: it reads the marker positions, builds the
 * hidden sprite and registers the left and right action trees. The GAD_SETGENERAL message stores
 * the player, atlas and icon, then starts SetGeneralImg, which takes the atlas, picks a side and
 * runs a tree. The last step of each tree calls GeneralActionEvent.DoFinish, which posts a message
 * to the dialog named GeneralActionDlg.
 */
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;
using tk2dxNS;
using U2D.Extension.Tween.Ease;
using U2D.Mgrs.Log;
using U2D.DesignPattern;
using U2D;
using System.Collections;
using U2D.Mgrs;
using U2D.LoadRes.Context;
using U2D.Util;

public class GeneralActionDlg : Dialog
{
    //动画控制相关
    GeneralMoveAction action;
    /// <summary>
    /// Time for the entering and leaving moves; the stay moves use a fixed 0.1 seconds instead.
    /// </summary>
    const float MOVE_DURATION = 0.4f;
    /// <summary>
    /// Pause inside each tree between the entering move and the leaving move.
    /// </summary>
    const float MOVE_WAIT = 0.4f;
    /// <summary>
    /// Filled from the child markers in Create; a missing marker leaves its position at
    /// Vector2.zero.
    /// </summary>
    Vector2 leftPos;
    Vector2 centerPos1;
    Vector2 centerPos2;
    Vector2 rightPos;
    U2DSprite generalSp;
    //武将图片相关
    U2DSpriteCollectionData data;
    /// <summary>
    /// Built in Create and set to null in Cleanup, so SetGeneralImg needs Create to have run and
    /// Cleanup not yet.
    /// </summary>
    U2DActionController controller;
    string atlasName;
    string generalIcon;
    /// <summary>
    /// Compared with the local combat player id to choose the left or the right track.
    /// </summary>
    int playerId;

    public GeneralActionDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.GAD_SETOWNER, null, OnSetOwner);
        AddMsg(UICtlMsg.GAD_SETGENERAL, null, OnSetGeneral);
    }

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }

        GlobalFunction.CreateCommonCoverImg(this);

        //初始化Audio
        AudioClipUtil.LoadAudioClip("general-fight", AudioType.WAV);

        //上下光效动画
        UISpriteAnimationEx sea = null;
        // Each effect child gets a frame animation at 10 frames per second, using sprites whose
        // names start with the given prefix.
        sea = GetCmdTarget("Back").AddComponent<UISpriteAnimationEx>();
        sea.namePrefix = "b";
        sea.framesPerSecond = 10;
        sea = GetCmdTarget("Line").AddComponent<UISpriteAnimationEx>();
        sea.namePrefix = "l";
        sea.framesPerSecond = 10;
        sea = GetCmdTarget("Fire").AddComponent<UISpriteAnimationEx>();
        sea.namePrefix = "f";
        sea.framesPerSecond = 10;

        //武将动画展示
        float spPosZ = 0;
        // The marker children only supply positions; the general sprite is created separately
        // below.
        Transform child = FindChild("left");
        if (null != child)
        {
            leftPos = child.transform.localPosition;
        }
        child = FindChild("center1");
        if (null != child)
        {
            centerPos1 = child.transform.localPosition;
        }
        child = FindChild("center2");
        if (null != child)
        {
            centerPos2 = child.transform.localPosition;
        }
        child = FindChild("right");
        if (null != child)
        {
            rightPos = child.transform.localPosition;
        }
        child = FindChild("sprite");
        if (null != child)
        {
            spPosZ = child.transform.localPosition.z;
        }
        generalSp = tk2dx.CreateSprite<U2DSprite>("GeneralSprite");
        generalSp.ChildOf((Transform)this);
        generalSp.transform.localScale = Vector3.one;
        generalSp.name = "GeneralSp";
        // Example: a sprite marker at z 5 gives depth 4.
        generalSp.depth = spPosZ - 1;//保证图片在边框的里面
        // Stays hidden until the "show" action runs at the start of a tree.
        generalSp.visible = false;
        tk2dx.SetSpriteLayer(generalSp, "UI");

        //绑定事件处理类
        GeneralActionEvent evenType = AddComponent<GeneralActionEvent>();

        //设置动作
        controller = new U2DActionController();

        controller.Add("left-l2r", new U2DActionMove(leftPos, centerPos1, MOVE_DURATION, U2DEasing.Linear));
        controller.Add("left-stay", new U2DActionMove(centerPos1, centerPos2, 0.1f, U2DEasing.Linear));
        controller.Add("left-r2l", new U2DActionMove(centerPos1, rightPos, MOVE_DURATION, U2DEasing.Linear));

        controller.Add("right-r2l", new U2DActionMove(rightPos, centerPos2, MOVE_DURATION, U2DEasing.Linear));
        controller.Add("right-stay", new U2DActionMove(centerPos2, centerPos1, 0.1f, U2DEasing.Linear));
        controller.Add("right-l2r", new U2DActionMove(centerPos2, leftPos, MOVE_DURATION, U2DEasing.Linear));

        controller.Add("show", new U2DActionSetVisible(true));
        controller.Add("finish", new U2DActionCall("DoFinish", evenType));


        U2DActionTree lMove = new U2DActionTree();
        // Left track: leftPos to centerPos1 in 0.4 s, a 0.4 s wait, then centerPos1 to rightPos in
        // 0.4 s, so about 1.2 s before "finish".
        lMove.Action("show").FollowedBy("left-l2r").Wait(MOVE_WAIT).FollowedBy("left-r2l").FollowedBy("finish");
        controller.Add("left-move", lMove);

        U2DActionTree rMove = new U2DActionTree();
        // Right track: rightPos to centerPos2, the same wait, then centerPos2 to leftPos.
        rMove.Action("show").FollowedBy("right-r2l").Wait(MOVE_WAIT).FollowedBy("right-l2r").FollowedBy("finish");
        controller.Add("right-move", rMove);

        generalSp.AddController(controller);

        return true;
    }

    public override void Cleanup(CtlContext ctx)
    {
        // The collection data is created again on every SetGeneralImg run, so it is released here.
        if (null != data)
        {
            tk2dx.DestroyObject(data);
            data = null;
        }
        if (null != generalSp)
        {
            tk2dx.DestroyObject(generalSp);
            generalSp = null;
        }

        atlasName = string.Empty;
        controller = null;
        generalIcon = string.Empty;
        playerId = 0;

        base.Cleanup(ctx);
    }

    //供generalActionEvent类调用
    public void DoFinish()
    {
        // Tells the owning move action that the animation has ended; this is skipped if no owner
        // was set.
        if (null != action)
        {
            action.SetEnd();
        }

        base.Cleanup();
    }

    //设置Owner对象
    public CtlMsgObject OnSetOwner(object param, object paramEx)
    {
        // The "as" cast leaves action null when param is not a GeneralMoveAction.
        action = param as GeneralMoveAction;
        return null;
    }

    public CtlMsgObject OnSetGeneral(object param, object paramEx)
    {
        // The casts throw if param is not a Hashtable or a key is missing or does not hold a boxed
        // int.
        Hashtable paramTable = (Hashtable)param;
        playerId = (int)paramTable["playerId"];
        int star = (int)paramTable["star"];
        int classId = (int)paramTable["classId"];

        //获取图集名称
        GeneralData data = Singleton<LoadObjectMgr>.Instance.GetObjectData<GeneralData>(classId);
        atlasName = data.IconAtlas;
        generalIcon = Singleton<GeneralMgr>.Instance.GetGeneralImgName(classId, star, 1);

        //加载图集
        StartCoroutine(SetGeneralImg(false));

        return null;
    }

    //加载成功时
    public void OnLoadAtlasComplete(ILoadContext ctx)
    {
        // Passing true skips the end-of-frame wait.
        StartCoroutine(SetGeneralImg(true));
    }

    //加载失败时
    public void OnLoadAtlasFailed(ILoadContext ctx)
    {
        Singleton<LogManager>.Instance.Log("GeneralActionDlg 加载图集失败 " + ctx.ErrorCode);
    }

    //延迟一帧，保证数据成功设置
    public IEnumerator SetGeneralImg(bool needLoad)
    {
        // The coroutine ends silently, with nothing queued to try again, if the dialog is not
        // initialised or not shown.
        if (!IsInit || !Visibled)
        {
            yield break;
        }

        if (string.IsNullOrEmpty(atlasName))
        {
            yield break;
        }

        if (!needLoad)
        {
            yield return new WaitForEndOfFrame();
        }

        //从对象池中获取图集
        GameObject meAtlas = Singleton<DynamicAtlasMgr>.Instance.Take(atlasName);
        // A null atlas ends the coroutine, and the sprite stays hidden.
        if (null == meAtlas)
        {
            yield break;
        }

        //设置图集数据
        data = tk2dx.CreateSpriteCollectionData(meAtlas.GetComponent<UIAtlas>(), tk2dSpriteCollectionSize.Explicit(320, 640));

        //根据不同的玩家设置不同的武将默认位置
        string action = string.Empty;
        Vector2 startPos = Vector2.zero;
        bool flip = false;
        // The local player's general enters from the left unflipped; any other player's general
        // enters from the right, mirrored.
        if (playerId == Singleton<CombatRoomMgr>.Instance.GetMyCombatPlayerId())
        {
            startPos = leftPos;
            action = "left-move";
        }
        else
        {
            startPos = rightPos;
            action = "right-move";
            flip = true;
        }

        //将武将图片展示出来，在展示之前，要先设置到相应的位置
        generalSp.position = new Vector2(startPos.x, startPos.y);
        generalSp.SetSprite(data, generalIcon);
        generalSp.flipHorizontal = flip;
        generalSp.MakePixelPerfect();

        //动画演示
        controller.Run(action);
        //声音
        AudioClipUtil.PlaySound("general-fight");

        Transform cachedTransform = GetCmdTarget("Fire").GetComponent<Transform>();
        // Turns the fire effect 180 degrees around Y so that it faces the same way as the mirrored
        // sprite.
        cachedTransform.localEulerAngles = flip ? new Vector3(0, 180, 0) : Vector3.zero;
    }

}

/// <summary>
/// The "finish" action calls DoFinish by name on this component, which is attached to the dialog in
/// Create.
/// </summary>
class GeneralActionEvent : MonoBehaviour
{
    public void DoFinish()
    {
        // Posts the "DoFinish" string to the dialog named GeneralActionDlg as message 26.
        DlgMgr.SendMsg("GeneralActionDlg", null, 26, (object)"DoFinish", 0);
    }
}
