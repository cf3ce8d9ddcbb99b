/*
 * Builds the two-layer background: it copies sprites "1" and "2" from Back1 under Back2, puts the
 * copies on the "UI" layer with the originals' size and position, and then hides both layers.
 * Back2 and its inner Back sprite are first moved onto Back1's positions, and sprite "2" is first
 * stretched to width 960 at x 0, so the copies land exactly over the originals.
 */
using U2D.ViewModel.Dlgs.Ctrls;
using UnityEngine;
using U2D.ViewModel.Dlgs.UITween;
using U2D.Mgrs;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.DesignPattern;

/// <summary>
/// Refer to <see cref="BackImg.prefab"/>
/// </summary>
public class BackImgDlg : Dialog
{
  public BackImgDlg(string name, CmdTarget parent) : base(name, parent) { }

  /// <summary>
  /// 角色选择界面的背景图实际上是采取第一、二层动态加载任意背景图的方式
  /// </summary>
  public override bool Create()
  {
    if (!base.Create()) return false;
    //第一层和第二层的背景
    CmdTarget back1 = GetCmdTarget("Back1");
    CmdTarget back2 = GetCmdTarget("Back2");

    // Aligning Back2 with Back1 first means the copies, which take Back1's local positions, line
    // up with the originals.
    back2.Pos = back1.Pos;
    back2.GetCmdTarget("Back ( Sprite )").Pos = back1.GetCmdTarget("Back ( Sprite )").Pos;
    //生成第一层的内容
    CmdTarget pic1 = back1.GetCmdTarget("1 ( Sprite )");
    CmdTarget back1_Pic1 = CreateCmdTarget("Back1/1 ( Sprite )", back2);
    back1_Pic1.GetComponent<Transform>().gameObject.layer = LayerMask.NameToLayer("UI");
    back1_Pic1.Size = pic1.Size;
    back1_Pic1.Pos = pic1.Pos;
    //生成第二层的内容
    CmdTarget pic2 = back1.GetCmdTarget("2 ( Sprite )");
    // Done before the copy below, so the copy also gets width 960 and x 0.
    pic2.Size = new Vector2(960f, pic2.Size.y);
    pic2.Pos = new Vector2(0f, pic2.Pos.y);
    CmdTarget back1_Pic2 = this.CreateCmdTarget("Back1/2 ( Sprite )", (CmdTarget)back2);
    back1_Pic2.GetComponent<Transform>().gameObject.layer = LayerMask.NameToLayer("UI");
    back1_Pic2.Size = pic2.Size;
    back1_Pic2.Pos = pic2.Pos;

    // Both layers are left hidden when Create returns.
    back1.Visibled = false;
    back2.Visibled = false;

    return true;
  }

  /// <summary>
  /// 创建背景图
  /// </summary>
  private void CreateBackImg(CmdTarget back)
  {
  }
}
