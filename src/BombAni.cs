/*
 * Plays a one-shot bomb animation over a rune as a sequence step. On the first Running call,
 * InitBombAni picks the clip "Bomb_N" from FightSpriteAnimation, where N combines the rune's polar
 * index with aniId. It creates a hidden, paused sprite that is destroyed, and the node ended, when
 * the clip completes. If the clip does not exist, the node ends at once. From the next frame value
 * on, Running moves the sprite to the rune's current position at the given depth, shows it and
 * resumes it.
 */
using tk2dxNS;
using U2D.DesignPattern;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;

class BombAni : ExecuteNode
{
    public int runeId;
    public int aniId;

    public float duration;
    public float rotation;
    public int depth;

    U2DAnimatedSprite aniSprite;
    ShowRune rune;

    bool shake;
    long startFrame;
    Vector2 oriPos;

    public BombAni(int runeId, int aniId, float duration, float rotation, int depth)
    {
        this.runeId = runeId;
        this.aniId = aniId;
        this.duration = duration;
        this.rotation = rotation;
        this.depth = depth;
        aniSprite = null;
    }

    U2DAnimatedSprite CreateAnimator()
    {
        return tk2dx.CreateAnimatedSprite("Bomb");
    }

    public bool InitBombAni()
    {
        startFrame = SeqMgr.Instance.getCurFrame();

        ShowRune rune = ShowRuneMgr.Instance.OnGetRune(runeId);
        int index = ShowRuneMgr.Instance.GetPolarIndex(rune.polar, rune.runeType);

        // Each polar index owns two clip numbers: index 3 with aniId 1 gives 3*2+1 = 7, so the
        // clip is "Bomb_7". The computed value replaces the aniId field.
        aniId = index * 2 + aniId;

        string resName = string.Format("Bomb_{0}", aniId);
        U2DSpriteAnimation spriteAni = 
            tk2dx.FindSpriteAnimation("FightSpriteAnimation");
        tk2dSpriteAnimationClip clip = spriteAni.GetClipByName(resName);
        if (clip == null)
        {
            return false;
        }

        aniSprite = CreateAnimator();
        aniSprite.Library = spriteAni;
        aniSprite.Play(resName);
        aniSprite.MakePixelPerfect();
        clip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
        aniSprite.gameObject.layer = LayerMask.NameToLayer("World");

        // Completion is what ends the node. Running itself only sets _start once the animation is
        // under way.
        aniSprite.AnimationCompleted = arg1 =>
        {
            aniSprite.Reset();
            aniSprite.AnimationCompleted = null;

            tk2dx.DestroyObject(aniSprite);   
            _start = true;
            _isEnd = true;
        };

        aniSprite.visible = false;
        aniSprite.playAutomatically = false;
        aniSprite.Pause();

        return true;
    }

    public override void Running()
    {
        if (aniSprite == null && !InitBombAni())
        {
            _start = true;
            _isEnd = true;
            return;
        }

        long curFrame = SeqMgr.Instance.getCurFrame();
        if (curFrame == startFrame)
        {
            return;
        }
        // Placement runs while the sprite is still paused. If the rune cannot be found, the sprite
        // stays paused and placement is retried on the next call.
        if (aniSprite.Paused)
        {
            rune = (ShowRune)CustomRune.GetCustomRune(runeId);
            if (rune == null)
            {
                return;
            }
            Vector2 runePos = tk2dx.GetSpritePosition(rune);
            aniSprite.position = new Vector3(runePos.x, runePos.y, depth);
            aniSprite.visible = true;

            aniSprite.Resume();
        }
        _start = true;
    }

    void OnAnimationFinish(OTObject ob)
    {
        if (ob == aniSprite)
        {
            _start = true;
            _isEnd = true;
        }
    }
}
