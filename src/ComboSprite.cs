/*
 * Builds a combo display from a background sprite and a number sprite. Both sprites start hidden,
 * each with its own RuneAction controller, and the number is placed at pos or shifted to its left.
 * Running starts the given action on the background and the same name with "_Num" appended on the
 * number, then ends at once. An empty action just ends the node.
 */
using UnityEngine;
using tk2dxNS;
using U2D.Mgrs;
using U2D.DesignPattern;

public class ComboSprite : ExecuteNode
{
    U2DNumber number;
    U2DBaseSprite back;

    string action;
    public ComboSprite(string showValue, Vector2 pos, string backName, string numberName, Vector2 numberSize, string action, bool combo)
    {
        U2DSpriteCollectionData smallCollection = GlobalFunction.GetFightCollectionData();
        //create combo
        back = tk2dx.CreateSprite<U2DSprite>("ComboSprite", backName);
        back.SetSprite(smallCollection, backName);
        back.AddController(new RuneAction());
        tk2dx.SetSpritePosition(back, new Vector2(pos.x, pos.y));
        tk2dx.SetSpriteSize(back, smallCollection.GetSpriteSize(backName));
        back.layerName = "Default";
        back.visible = false;

        //create comboNumber
        number = tk2dx.CreateSprite<U2DNumber>("ComoboNumber", "ComoboNumber");
        number.SetSprite(tk2dx.FindSpriteCollectionData("NumberCollectionData"));
        number.AddController(new RuneAction());
        tk2dx.SetSpriteSize(number, numberSize);
        // Raises the number's depth by one relative to its current value.
        tk2dx.SetSpriteDepth(number, tk2dx.GetSpriteDepth(number) + 1.0f);
        number.visible = false;

        number.SetSpriteMapping(NumberMapping.GetNumberMapping(numberName));
        number.ClearText();
        number.AddText(showValue);

        Vector2 number_size = tk2dx.GetSpriteSize(number);
        // In combo mode, the number shifts left by half its width plus 10. For example, width 60
        // at pos.x 200 gives 200 - 30 - 10 = 160.
        if(combo)
        {
            tk2dx.SetSpritePosition(number, new Vector2(pos.x - number_size.x / 2.0f - 10.0f, pos.y));
        }
        else
        {
            tk2dx.SetSpritePosition(number, pos);
        }

        this.action = action;
    }

    U2DActionController Actions()
    {
      return number.Controller(typeof (RuneAction)) as RuneAction;
    }

    U2DActionController BackActions()
    {
      return back.Controller(typeof (RuneAction)) as RuneAction;
    }

    public override void Running()
    {
        if(!string.IsNullOrEmpty(action))
        {
            BackActions().Run(action);
            // For example, action "Show" runs "Show" on the background and "Show_Num" on the
            // number.
            Actions().Run(string.Format("{0}_Num", action));
        }

        _start = true;
        _isEnd = true;
    }
}
