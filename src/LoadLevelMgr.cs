using U2D.DesignPattern;
using U2D.Mgrs;
using UnityEngine;

public sealed class LoadLevelMgr : BaseMgrSingleton<LoadLevelMgr>
{
	public delegate void LevelLoaded(string name);

	private bool loading;
		
	private string lastLoadLevel = string.Empty;

	private System.Collections.Generic.Queue<string> loadLevelQueue = new System.Collections.Generic.Queue<string>();
	
	public event LevelLoaded onLevelLoaded;

	public void StartLoadLevel(string levelName)
	{
		StartLoadLevel(levelName,false);
	}

	public void StartLoadLevel(string levelName,bool forceLoad)
	{	
		// A repeat request for the level last queued is ignored unless forceLoad is set. It is
		// compared against the last request, not the level currently loaded.
		if (lastLoadLevel == levelName && !forceLoad)
		{
			return;
		}
		loadLevelQueue.Enqueue(levelName); 
		lastLoadLevel = levelName;
	}
	
	public void Update()
	{
		DoLoadLevel();
	}
	
    private void DoLoadLevel()
    {
         // Only one load runs at a time. The queue waits until FiniLoadLevel clears the flag.
         if (loading) return;
            if (loadLevelQueue.Count <= 0) return;
                  
                string levelName = loadLevelQueue.Dequeue();
                UnityEngine.Application.LoadLevel(levelName);
                loading = true;          
	 }
    
	/// <summary>
	/// Gets the last load level.
	/// </summary>
    public string LastLoadLevel
    {
    	get
		{
    		return lastLoadLevel;
		}
    }

	/// <summary>
	/// 地图载入中
	/// </summary>
	public bool IsLoading
	{
		get
		{
			return loading; 
		}
	}

	/// <summary>
	/// This must be called after each load; otherwise the queue stops advancing.
	/// </summary>
	public void FiniLoadLevel()
	{
		loading = false;
		if (onLevelLoaded != null)
		{
			onLevelLoaded.Invoke(UnityEngine.Application.loadedLevelName);
		}
	}

    public bool IsLevelLoaded(string levelName)
    {
        // True only when this was the last level requested, no load is in progress and it is the
        // level loaded (a request still queued is not loaded).
        return lastLoadLevel == levelName && !IsLoading && UnityEngine.Application.loadedLevelName == levelName;
    }
}
