/*
 * Destroys the owner through tk2dx.DestroyObject, first stopping its U2DActionController when the
 * owner is an IU2DController and one is found.
 */
using UnityEngine;
using tk2dxNS;

public class U2DActionDestroy : U2DAction
{
    //构造
    public U2DActionDestroy()
         : base("tk2dx.DestroyObject")
    {

    }

    protected override bool Execute()
    {
        if (owner is IU2DController)
        {
            var controller = (owner as IU2DController).Controller<U2DActionController>() as U2DActionController;
            if (controller != null)
                controller.Stop();
        }
        tk2dx.DestroyObject(owner);
        return true;
    }

}
