using UnityEngine;
using System.Collections.Generic;
using U2D;
using U2D.Mgrs;
using U2D.DesignPattern;

public class ProjectObjectMgr : BaseMgrSingleton<ProjectObjectMgr>
{
    private Dictionary<string, GameObject> atlasDict;
	
	public	override	void	Init()
    {
        atlasDict = new Dictionary<string, GameObject>();
		base.Init();
	}
	
	public	override	void	Dispose()
    {
        atlasDict.Clear();
		base.Dispose();
	}
	
	public	override	bool	CanReInitialized
    {
		get
        {
			return true;
		}
	}

    /// <summary>
    /// Returns the cached object when it is still alive; a destroyed Unity object compares equal to
    /// null, so it falls through to a fresh scene search.
    /// </summary>
    public GameObject Take(string name)
    {
        GameObject go = null;
        if (atlasDict.TryGetValue(name, out go) && go != null)
        {
            return go;
        }
        
        // GameObject.Find only sees active objects, so an inactive target yields null and nothing
        // is cached.
        go = GameObject.Find(name);
        if (go == null)
        {
            return null;
        }
        
        // A stale entry whose object was destroyed still holds the key, so it is overwritten here
        // when the name is found again.
        atlasDict[name] = go;

        return go;
    }
}
