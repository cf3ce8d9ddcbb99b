/*
 * Base class for sequenced display nodes: subclasses do their work in Running and set _start and
 * _isEnd, and IsFinish reports completion. WaitForFinish is a timeout that logs a warning and
 * forces _isEnd once five seconds have passed since it was first called.
 */
using System;
using U2D.DesignPattern;
using U2D.Mgrs.Log;
using UnityEngine;

/// <summary>
/// 所有需要顺序执行的表现节点的基类。
/// 继承自该节点的类应该设计为自身无状态，即对外表现为行为表现节点，对内无保存状态量。所需状态量应该通过上一个节点的接口暴露。
/// </summary>
public abstract class ExecuteNode
{
    private const float WAIT_FOR_FINISH_TIME = 5.0f;  // 强制完成该节点等待时间，目前以此机制统一所有未完成的节点。

    private float startTime;         // 节点开始执行的时间点

    public bool _start; // flag to check if started execute action
    public bool _isEnd;

    public virtual bool IsStart()
    {
        return _start;
    }    

	public virtual void Running()
	{
	}

    public virtual bool IsEnd()
    {
        return _isEnd;
    }
    
    /// <summary>
    /// Once _isEnd is true, IsEnd is no longer consulted, so the result stays true.
    /// </summary>
    public bool IsFinish(  )	
    {
        if( !_isEnd )
            _isEnd = IsEnd();
        return _isEnd;
    }

    public void WaitForFinish()
    {
        if( _isEnd ) return;
        // A zero startTime means the timer is unset; for example, a first call at 12s keeps
        // returning until 17s.
        if( startTime.Equals( 0.0f ) )
        {
            startTime = Time.time;
        }
        if( Time.time - startTime < WAIT_FOR_FINISH_TIME ) return;

        LogException();
        _isEnd = true;
    }

    private void LogException()
    {
        Singleton< LogManager >.Instance.LogWarning( GetException() );
    }

    protected virtual string GetException()
    {
        return string.Format( "Node({0}) can't terminate normal.", GetType().FullName );
    }
}
