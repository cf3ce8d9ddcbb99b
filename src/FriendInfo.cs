/*
 * Client-side friend data built from server impl objects: FriendInfo copies a friend's profile and
 * builds one FriendGeneralInfo for each combat general.
 */
using System;

public class FriendGeneralInfo
{
	public int classId;
	public int level;
	public int star;
	public int skillLevel;
	public String skillNoCostRoundPolar;
	public FriendGeneralInfo()
	{
	}

	/// <summary>
	/// Copies the five fields from impl one to one.
	/// </summary>
	public void InitByImpl(FriendGeneralImpl impl)
	{
		classId = impl.classId;
		level = impl.level;
		star = impl.star;
		skillLevel = impl.skillLevel;
		skillNoCostRoundPolar = impl.skillNoCostRoundPolar;
	}
}

public class FriendInfo
{
	public String icon;
	public int level;
	public String name;
	public String iid;
	public bool isOnline;
	public bool isStranger;
	public String gid;

	public FriendGeneralInfo[] combatGeneral;

	public FriendInfo()
	{
	}

	public void InitByImpl(FriendInfoImpl impl)
	{
		level = impl.level;
		name = impl.name;
		iid = impl.iid;
		isOnline = impl.isOnline;
		isStranger = impl.isStranger;
		icon = impl.icon;
		gid = impl.gid;

		// combatGeneral stays null unless the impl both reports generals and holds a non-null
		// array. Otherwise a new array of the same length is built, with each entry converted
		// through InitByImpl, so an empty server array gives an empty array rather than null.
		if (impl.hasCombatGenerals() && impl.combatGenerals != null)
		{
			FriendGeneralImpl[] gens = (FriendGeneralImpl[])impl.combatGenerals;
			combatGeneral = new FriendGeneralInfo[gens.Length];
			for (int i = 0; i < gens.Length; ++i)
			{
				FriendGeneralInfo gen = new FriendGeneralInfo();
				gen.InitByImpl(gens[i]);
				combatGeneral[i] = gen;
			}
		}
		else
		{
			combatGeneral = null;
		}
	}
}
