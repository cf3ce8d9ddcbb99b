/*
 * Keeps the statuses on one combat character as a map from status id to a Hashtable of details.
 * Adding an existing id replaces its details, an absent id reads as null, and GetAllStatus returns
 * a fresh array copy of the ids.
 */
using U2D.Model.Feature;
using System.Collections.Generic;
using System.Collections;
using U2D.DesignPattern;
using U2D.Model.Feature.Common;

public class FCombatCharacterStatus : FComponent
{
	Dictionary<int,Hashtable> statusInfo = new Dictionary<int, Hashtable>();
	
	public FCombatCharacterStatus () 
	{
	}

    public override void Dispose()
    {
        // The status manager clears this character's statuses before the base teardown runs.
        CombatCharacterStatusMgr.Instance.cleanAllStatus(GetParents<SgmrzCombatCharacter>());
        base.Dispose();
    }
	
	public void AddStatus(int status, Hashtable info)
	{
		if(statusInfo.ContainsKey(status))
		{
			statusInfo[status] = info;
		}
		else
		{
			statusInfo.Add(status, info);
		}	
	}
	
	public void RemoveStatus(int status)
	{
		statusInfo.Remove(status);
	}
	
	public bool HasStatus(int status)
	{
		return statusInfo.ContainsKey(status);
	}
	
	public Hashtable GetStatusInfo(int status)
	{
		if (HasStatus(status))
		{
			return statusInfo[status];		
		}
		else
		{
			return null;
		}
	}
	
	public int[] GetAllStatus()
	{
		int[] keys = new int[statusInfo.Count];
		int i = 0;
		foreach (int key in statusInfo.Keys)
		{
			keys[i++] = key;
		}
		return keys;
	}
}
