/*
 * Forwards drag, drop, click and hover events to the parent as numbered notifications carrying
 * this object's name, so the parent decides how to react.
 */
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls;

public class ObjectDrag : CmdTarget
{
    public ObjectDrag(string name, CmdTarget parent)
        : base(name, parent)
    {
    }

    public override void Dragging(object param, object paramEx)
    {
        NotifyParent(3200, this.name, paramEx);
    }

    public override void DropTo(object param, object paramEx)
    {
        NotifyParent(3201, this.name, paramEx);
    }

    protected override void OnClick()
    {
        NotifyParent(3202, this.name, null);
    }

    protected override void OnHover(bool isOver)
    {
        // Entering and leaving a hover send different codes.
        if (isOver)
            NotifyParent(3203, this.name, null);
        else
            NotifyParent(3204, this.name, null);
    }
}
