/*
 * Key with a name, a rank and a weight. Comparison orders by rank alone, while equality and
 * hashing use the name alone.
 */
using System;

internal class SortKey : IComparable
{
	internal string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	internal int Rank()
	{
	    return this.rank;
	}

	internal void Rank(int value)
	{
	    this.rank = value;
	}

	internal int Weight
	{
		get
		{
			return this.weight;
		}
		set
		{
			this.weight = value;
		}
	}

	internal SortKey(string text, int value)
	{
		this.name = text;
		this.rank = value;
	}

	public int CompareTo(object obj)
	{
		SortKey other = (SortKey)obj;
		// Higher ranks sort first: this rank 2 against other rank 5 returns 1, placing this after.
		// Weight plays no part.
		if (other.Rank() != this.Rank())
		{
			if (other.Rank() > this.Rank())
			{
				return 1;
			}
			return -1;
		}
		return 0;
	}

	public override bool Equals(object obj)
	{
		// Two keys with the same name are equal even when their ranks differ; the hash code uses
		// the name too, so the two agree.
		return this.Name.Equals(((SortKey)obj).Name);
	}

	public override int GetHashCode()
	{
		return this.name.GetHashCode();
	}

	private string name;

	private int rank;

	private int weight;
}
