/*
 * Runs several sequences side by side, one per owner id. Add reuses the sequence already held for
 * an owner or appends a new one. Execute steps every non-null sequence on each call, and IsDown is
 * true only when every non-null sequence reports down.
 */
using System;
using U2D.DesignPattern;
using U2D.Mgrs.Log;
using U2D.Model;
using UnityEngine;
using System.Collections.Generic;

public class ParSequence
{
    private LinkedList<Sequence> parSequence = new LinkedList<Sequence>();

    public ParSequence()
    {
    }

    public Sequence Add(int ownerId)
    {
        foreach (Sequence eachSeq in this.parSequence)
        {
            if (null == eachSeq)
            {
                continue;
            }

            if (eachSeq.ownerId == ownerId)
            {
                return eachSeq;
            }   
        }

        var seq = new Sequence();
        seq.ownerId = ownerId;
        this.parSequence.AddLast(seq);
        return seq;
    }

    public Sequence Add(int ownerId, ExecuteNode node)
    {
        // Nodes added for the same owner queue in that owner's single sequence.
        Sequence seq = Add(ownerId);
        seq.Add(node);
        return seq;
    }

    public void Execute()
    {
        if (this.parSequence.Count <= 0)
        {
            return;
        }
		
		foreach(Sequence eachSeq in this.parSequence)
		{
			if (null == eachSeq)
			{
				continue;
			}
			
			eachSeq.Execute();
		}
    }

    public bool IsDown()
    {
        // An empty set counts as done.
        if (this.parSequence.Count <= 0)
        {
            return true;
        }
		
			
		foreach(Sequence eachSeq in this.parSequence)
		{
			if (null == eachSeq)
			{
				continue;
			}
			
		    if (!eachSeq.IsDown())
		    {
		        return false;
		    }
		}

        return true;
    }

    public int MemberCount()
    {
        if(null == this.parSequence)
            return 0;
        return this.parSequence.Count;
    }
}
