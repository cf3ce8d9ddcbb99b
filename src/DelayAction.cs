/*
 * Waits a fixed number of milliseconds of TimeHelper time, measured from the first Running call.
 * IsEnd reports false before that call, compares the elapsed time with delayMs, and latches _isEnd
 * once the delay is reached.
 */
using UnityEngine;
using U2D.Util;

public class DelayAction : ExecuteNode
{
    long startTime;
    long delayMs;

    public DelayAction(long delayMs)
    {
        startTime = -1;
        this.delayMs = delayMs;
    }

	public override bool IsStart ()
	{
		return _start;
	}
	
	public override void Running()
	{
        if (!_start)
        {
            _start = true;
            startTime = TimeHelper.GetTimeInMillis();
        }
	}	

	public override bool IsEnd ()
	{
		if (!_start)
		{
			return false;
		}
		if(_isEnd)
		{
			return true;
		}
		if (TimeHelper.GetTimeInMillis() - startTime >= delayMs)
		{
			_isEnd = true;
		}
        return _isEnd;
	}
}
