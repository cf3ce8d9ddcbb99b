/*
 * Node that shows a number sprite and plays on it the RuneAction named by action. The constructor
 * that takes a prefab name creates the sprite at once; CreateAnger and CreateLife use it and fill
 * in the text, position and action. The other two constructors defer creating the sprite to
 * InitNumber on the first Running. Running positions the number once, plays its action and ends
 * the node in the same call.
 */
using System;
using System.Collections.Generic;
using U2D;
using tk2dxNS;
using UnityEngine;
using U2D.DesignPattern;

class ShowNumber : ExecuteNode
{
    public U2DNumber number;

    private const float NUM_SIZE_X = 31.5f;
    private const float NUM_SIZE_Y = 46.5f;

    private List< int > runeList;

    private string action;
    private bool hasSetPos;

    private long startFrame;

    private AddPolarInfo addPolarInfo;

    private string showValue;
    private Vector2 pos;

    public ShowNumber( string prefabName )
    {
        number = tk2dx.CreateSprite< U2DNumber >( prefabName );
        runeList = null;
    }

    public ShowNumber(AddPolarInfo addPolarInfo)
    {
        number = null;
        this.addPolarInfo = addPolarInfo;
        this.action = "AngerNumber";
    }

    public ShowNumber(string showValue, Vector2 pos)
    {
        number = null;
        this.showValue = showValue;
        this.pos = pos;
        this.action = "ComboShow";
    }

    /// <summary>
    /// 延迟加载number。（第一次播放动作时才加载）
    /// </summary>
    private void InitNumber()
    {
        // Only this path sets startFrame, so only lazily created numbers wait a frame before their
        // action runs.
        startFrame = Singleton< SeqMgr >.Instance.getCurFrame();

        if (this.action == "AngerNumber")
        {
            number = tk2dx.CreateSprite<U2DNumber>("NumberPrefab");
            number.SetSprite(tk2dx.FindSpriteCollectionData("NumberCollectionData"));
            number.size = new Vector2(NUM_SIZE_X, NUM_SIZE_Y);
            number.visible = true;
            number.AddController(new RuneAction());
            number.ChildOf();

            // Digit sprites come from the mapping for the info's polar name.
            number.SetSpriteMapping(NumberMapping.GetNumberMapping(addPolarInfo.polar));
            number.drawText = addPolarInfo.PolarValueStr;
            runeList = addPolarInfo.runeList;

        }
        else if (this.action == "ComboShow")
        {
            number = tk2dx.CreateSprite<U2DNumber>("NumberPrefab");
            number.SetSprite(tk2dx.FindSpriteCollectionData("NumberCollectionData"));
            number.size = new Vector2(63.0f, 93.0f);
            number.visible = true;
            number.AddController(new RuneAction());

            number.SetSpriteMapping(NumberMapping.GetNumberMapping("Metal"));

            number.ClearText();
            number.AddText(this.showValue);

            // Shifting by half the width and half the height places the combo number around pos
            // rather than at its corner.
            number.position = new Vector2(this.pos.x - number.Width / 2.0f, this.pos.y + number.Height / 2.0f);
            runeList = null;

            number.ChildOf( (Component)null );
        }
    }

    public U2DActionController Actions()
    {
        return number.Controller(typeof(RuneAction)) as RuneAction;
    }

    public override void Running()
    {
        if( null == number )
            InitNumber();

        if( !hasSetPos )
            SetNumberPos();

        if( Singleton< SeqMgr >.Instance.getCurFrame() == startFrame )
            return;

        // A null or empty action skips the animation but still ends the node.
        if (!string.IsNullOrEmpty(this.action))
            Actions().Run(this.action);

        _start = true;
        _isEnd = true;
    }

    private void SetNumberPos()
    {
        hasSetPos = true;
        // Without runes the number keeps its current position; with runes it is centered over
        // them.
        if( null == runeList || runeList.Count <= 0 ) return;
        number.position = GlobalFunction.CalcRuneListCenterPos( runeList );
    }

    public static ShowNumber CreateAnger( string polar, int value, Vector2 pos )
    {
        ShowNumber showNum = new ShowNumber( "SmallAngerNum" );
        U2DNumber number = showNum.number;
        number.SetSprite(tk2dx.FindSpriteCollectionData("NumberCollectionData"));
        number.AddController(new RuneAction());

        number.SetSpriteMapping(NumberMapping.GetNumberMapping(polar));
        tk2dx.SetSpriteSize(number, new Vector2(15.75f, 23.25f));
        number.ClearText();
        // Positive values get a leading "+", negative values keep their "-", and zero has no sign:
        // 5 gives "+5" and -3 gives "-3".
        number.AddText(string.Format("{0}{1}", (value > 0) ? "+" : string.Empty, value));

        number.position = new Vector2(pos.x, pos.y);
        number.ChildOf();
        number.layerName = "UI";
        showNum.action = "SmallAngerNumber";

        number.visible = false;

        return showNum;
    }

    public static ShowNumber CreateLife( int value, Vector2 pos )
    {
        ShowNumber showNum = new ShowNumber( "NumberPrefab" );
        U2DNumber number = showNum.number;
        number.SetSprite(tk2dx.FindSpriteCollectionData("NumberCollectionData"));
        number.size = new Vector2(NUM_SIZE_X, NUM_SIZE_Y);
        number.visible = false;
        number.AddController(new RuneAction());

        number.SetSpriteMapping(NumberMapping.GetNumberMapping("Fire"));
        number.ClearText();
        number.AddText(string.Format("{0}{1}", (value > 0) ? "+" : string.Empty, value));
        number.position = new Vector2(pos.x, pos.y);
        number.ChildOf();

        // Zero counts as a decrease and plays LifeNumDown.
        if( value > 0 )
        {
            showNum.action = "LifeNumUp";
        }
        else
        {
            showNum.action = "LifeNumDown";
        }

        return showNum;
    }
}
