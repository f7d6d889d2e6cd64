/*
 * Holds an integer rank and an array of GraphicsPath2 objects, and CompareTo orders items by rank
 * alone, so sorting arranges them by ascending rank.
 */
using Spire.CompoundFile.Doc;
using System;
using System.Runtime.CompilerServices;

internal class RankedItem : IComparable
{
	private int rank;

	private GraphicsPath2[] paths;

	[SpecialName]
	internal int GetRank()
	{
		return rank;
	}

	[SpecialName]
	internal void SetRank(int value)
	{
		rank = value;
	}

	[SpecialName]
	internal GraphicsPath2[] GetPaths()
	{
		return paths;
	}

	[SpecialName]
	internal void SetPaths(GraphicsPath2[] value)
	{
		paths = value;
	}

	public int CompareTo(object obj)
	{
		// Comparing with any other type, including null, throws ArgumentException.
		if (!(obj is RankedItem))
		{
			throw new ArgumentException(ClipboardData.b("", 17));
		}
		return rank.CompareTo(((RankedItem)obj).GetRank());
	}
}
