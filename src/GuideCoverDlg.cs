/*
 * Cover overlay: the constructor takes the "runeImg9" object from the project object manager, and
 * Create assigns that object's UIAtlas and a fixed sprite name to CoverSprite.
 */
using U2D.ViewModel.Dlgs.Ctrls;
using UnityEngine;
using U2D.DesignPattern;

public class GuideCoverDlg : Dialog
{
    private GameObject imgs = null;

    public GuideCoverDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        imgs = Singleton<ProjectObjectMgr>.Instance.Take("runeImg9");
    }

    public override bool Create()
    {
        if (!base.Create())
            return false;
        SendMsg("CoverSprite", UICtlMsg.STM_SET_UIATLAS, imgs.GetComponent<UIAtlas>(), 0);
        SendMsg("CoverSprite", UICtlMsg.SPM_SET_SPRITE, "00113", 0);
        return true;
    }
}
