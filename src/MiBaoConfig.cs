using System;
using System.Collections.Generic;

/// <summary>
/// Plain data record for one config entry of this type: effect, class id list, description, name
/// and icon.
/// </summary>
public class MiBaoConfig
{
	public int type;
	public int effect;
	public List<int> classIdList;
	public String desc;
	public String name;
	public String icon; 
}
