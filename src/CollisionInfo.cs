/*
 * Mutable record of one collision with index, count, dir, polar and rate fields; the ints start at
 * -1, polar at null and the rate at 0.
 */
using System;

public class CollisionInfo
{

	public int index;

	public int count;

	public int dir;

	public String polar;

	public double wjyRate;

	public CollisionInfo()
	{
		index = -1;
		count = -1;
		dir = -1;
		polar = null;
		wjyRate = 0;
	}

	/// <summary>
	/// Copies every field into a new instance. polar is a string, so sharing the reference is
	/// harmless.
	/// </summary>
	public CollisionInfo Clone()
	{
		CollisionInfo info = new CollisionInfo();
		info.index = index;
		info.count = count;
		info.dir = dir;
		info.polar = polar;
		info.wjyRate = wjyRate;
		return info;
	}

	public override string ToString()
	{
		// wjyRate is left out of the text.
		return string.Format("index:{0},count:{1},dir:{2},polar:{3}", index, count, dir, polar);
	}
}
