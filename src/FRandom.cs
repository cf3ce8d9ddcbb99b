/*
 * Wraps a CustomRandomGenerator built from a stored seed and forwards each selection and range
 * call to it. Seed must be set before any other call, since only its setter creates the generator;
 * reassigning it replaces the generator.
 */
using System;
using System.Collections.Generic;
using U2D.Model.Feature;
using U2D.Util;

public class FRandom : FComponent
{
	public FRandom()
	{
	}

	public override void AfterAdd()
	{
	}

	public override void Dispose()
	{
	}

	public long Seed
	{
		get
		{
			return this.seed;
		}
		set
		{
			this.seed = value;
			this.random = new CustomRandomGenerator(this.seed);
		}
	}

	public T RandomSelect<T, K>(Dictionary<T, K> fromMap)
	{
		// This overload always passes true as the second argument.
		return this.random.RandomSelect<T, K>(fromMap, true);
	}

	public int RandomSelect(int[] arr)
	{
		return this.random.RandomSelect(arr);
	}

	public int RandomSelect(GetRateInf[] arr)
	{
		return this.random.RandomSelect(arr);
	}

	public int Random(int num)
	{
		return this.random.Random(num);
	}

	public int Random(int start, int end)
	{
		return this.random.Random(start, end);
	}

	public int[] SelectNFromM(int M, int N)
	{
		return this.random.SelectNFromM(M, N);
	}

	private long seed;

	private CustomRandomGenerator random;
}
