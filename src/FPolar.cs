/*
 * Keeps non-negative integer counts in a string-keyed map created by AfterAdd. AddPolar adds a
 * signed amount and floors the result at zero; the dictionary overloads apply it to each entry,
 * negating amounts for SubPolar.
 */
using System;
using System.Collections.Generic;
using U2D.Model.Feature;

public class FPolar : FComponent
{
	public FPolar()
	{
	}

	public override void AfterAdd()
	{
		this.polarMap = new Dictionary<string, int>();
	}

	public override void Dispose()
	{
		if (this.polarMap != null)
		{
			this.polarMap.Clear();
			this.polarMap = null;
		}
	}

	public Dictionary<string, int> PolarMap
	{
		get
		{
			// The getter returns a copy, so edits to it do not change stored counts; the setter
			// keeps the given map itself.
			return new Dictionary<string, int>(this.polarMap);
		}
		set
		{
			this.polarMap = value;
		}
	}

	public void AddPolar(string polar, int num)
	{
		if (this.polarMap.ContainsKey(polar))
		{
			num = this.polarMap[polar] + num;
		}
		// Floor at zero: stored 3 plus -5 gives 0, and a new key with a negative amount is stored
		// as 0.
		num = Math.Max(0, num);
		this.polarMap[polar] = num;
	}

	public void AddPolar(Dictionary<string, int> addPolar)
	{
		foreach (string text in addPolar.Keys)
		{
			this.AddPolar(text, addPolar[text]);
		}
	}

	public void SubPolar(Dictionary<string, int> addPolar)
	{
		foreach (string text in addPolar.Keys)
		{
			this.AddPolar(text, -addPolar[text]);
		}
	}

	public int GetPolar(string polar)
	{
		if (this.polarMap.ContainsKey(polar))
		{
			return this.polarMap[polar];
		}
		// Missing keys read as 0.
		return 0;
	}

	public void CleanPolarMap()
	{
		this.polarMap.Clear();
	}

	private Dictionary<string, int> polarMap;

	private int maxPolar;
}
