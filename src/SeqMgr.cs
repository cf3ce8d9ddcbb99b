/*
 * Keeps a first-in, first-out queue of ParSequence objects and drives it once per frame. Update
 * bumps a frame counter, and Execute runs the head sequence, dropping it only once it reports
 * IsDown. Callers queue work with StartNewParSeq, so sequences play one after another.
 */
using U2D.Mgrs;
using System.Collections.Generic;

using U2D.ViewModel.Dlgs;
using U2D.ViewModel.ViewMgrs;

/// <summary>
/// 计时器管理器
/// </summary>
public class SeqMgr : BaseMgrSingleton<SeqMgr>
{
    LinkedList<ParSequence> parSequenceList = new LinkedList<ParSequence>();
    public SeqMgr()
	{
		
	}

    public override void Init()
    {
        base.Init();
    }

    public override void Dispose()
    {
        ClearSeq();
        base.Dispose();
    }

    public override bool CanReInitialized
    {
        get
        {
            return true;
        }
    }

    public void ClearSeq()
    {
        parSequenceList.Clear();
    }

	public bool IsEmpty()
	{
		return parSequenceList.Count == 0;
	}

    ParSequence curParSeq;
    long curFrame;
    public void Update()
    {
        curFrame++;
        Execute();
    }

    public long getCurFrame()
    {
        return curFrame;
    }
    /// <summary>
    /// Several finished sequences can be removed in one frame; the loop stops at the first one
    /// still running, so every later sequence waits behind it.
    /// </summary>
    public void Execute()
    {
        while (true)
        {
            if (IsEmpty())
                break;

            ParSequence ps = parSequenceList.First.Value;

            ps.Execute();

            if (ps.IsDown())
            {
                parSequenceList.RemoveFirst();
            }
            else
            {
                break;
            }
        }
    }

    public ParSequence StartNewParSeq()
    {
        curParSeq = new ParSequence();
        parSequenceList.AddLast(curParSeq);
        return curParSeq;
    }
}
