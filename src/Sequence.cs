/*
 * Runs a list of ExecuteNode objects one after another. Each Execute call starts any node not yet
 * started and returns at the first node not yet finished, so a node begins only once every earlier
 * node reports IsFinish. IsDown is true for an empty list or when every node reports IsEnd.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

/// <summary>
/// 串行管理器
/// </summary>
public class Sequence
{
	/// <summary>
	/// Both ids default to -1 and are only stored and returned here.
	/// </summary>
	int _seqId = -1;
	int _ownerId = -1;
	LinkedList<ExecuteNode> nodeList = new LinkedList<ExecuteNode>();

	public Sequence(){
	}


	public int seqId
	{
		get{
			return _seqId;
		}
		set{
			_seqId = value;
		}
	}

	public int ownerId
	{
		get{
			return _ownerId;
		}
		set{
			_ownerId = value;
		}
	}

    public void Add(ExecuteNode node)
    {
        nodeList.AddLast(node);
    }

    public void Execute()
    {
        if (nodeList.Count <= 0) return;

        foreach (ExecuteNode node in nodeList)
        {
            if (node == null)
			    continue;

            if (!node.IsStart())
            {
                node.Running();
            }

            if (!node.IsFinish())
            {
                node.WaitForFinish();
                return;
            }
        }
    }

    public bool IsDown()
    {
        if (nodeList.Count <= 0) return true;

        foreach (ExecuteNode node in nodeList)
        {
            if (!node.IsEnd())
            {
                return false;
            }
        }

        return true;
    }

}
