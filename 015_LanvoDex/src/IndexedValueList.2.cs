/*
 * Keeps integer boundaries in indices beside a list of values and maps a key to the position of
 * the boundary pair that encloses it. The two-argument Add appends to both lists, so matching
 * positions line up, while AddIndex and the three-argument Add can put extra entries into indices
 * alone. The lookups rely on indices staying ascending.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

/// <summary>
/// Holds values together with a list of ascending indices.
/// </summary>
internal class IndexedValueList
{
	public int First()
	{
		return indices[0];
	}

	public int Last()
	{
		if (indices.ᜆ() > 0)
			return indices[indices.ᜆ() - 1];
		else
			return 0;
	}

	public void SetLast(int index)
	{
		indices[indices.ᜆ() - 1] = index;
	}

	public int Count()
	{
		return indices.ᜆ();
	}

	public int ValueCount()
	{
		return values.Count;
	}

	public int Add(int initialIndex, int index, object value)
	{
		// The initial index goes in only on this condition, ahead of the pair being added.
		if (indices.ᜆ() == 0)
			indices.ᜂ(initialIndex);

		return Add(index, value);
	}

	public int Add(int index, object value)
	{
		indices.ᜂ(index);
		return values.Add(value);
	}

	public void AddIndex(int index)
	{
		indices.ᜂ(index);
	}

	public void RemoveAt(int position)
	{
		// Removes the same position from both lists so they stay aligned.
		indices.ᜁ(position);
		values.RemoveAt(position);
	}

	public void Clear()
	{
		indices.ᜅ();
		values.Clear();
	}

	public int FirstIndexOf(int key)
	{
		int retVal = BinarySearch(key, false);
		if (retVal >= 0)
			return retVal;

		// On a miss, falls back to the position two below what indices.ᜆ() returns.
		if (indices.ᜆ() > 1)
			return indices.ᜆ() - 2;

		throw new InvalidOperationException(PdfNamedAction.b("",17));
	}

	public int Search(int key)
	{
		return BinarySearch(key, true);
	}

	public int IndexOf(int position)
	{
		return indices.ᜈ(position);
	}

	public int GetIndex(int key)
	{
		int index = Search(key);
		if (index < 0)
			throw new InvalidOperationException(PdfNamedAction.b("",6));

		return index;
	}

	public IndexRange EnumerateFrom(int key)
	{
		int index = 0;

		while (index < indices.ᜆ() && indices[index] < key) ++index;

		// int.MaxValue for both fields marks that no entry is at or above key.
		return (index == indices.ᜆ())
			? (new IndexRange(this, int.MaxValue, int.MaxValue))
			: (new IndexRange(this, index, indices[index]));
	}

	public int IndexAt(int position)
	{
		return indices[position];
	}

	public void SetIndex(int position, int index)
	{
		indices[position] = index;
	}

	public object GetValue(int position)
	{
		return values[position];
	}

	public override string ToString()
	{
		return indices.ToString();
	}

	/// <summary>
	/// Compares key with each adjacent pair indices[mid] and indices[mid + 1]. For pair (10, 20) at
	/// position 1, key 10 returns 1. Key 15 returns 1 when exact is false and ~lo, which is
	/// negative, when exact is true.
	/// </summary>
	private int BinarySearch(int key, bool exact)
	{
		int lo = 0;
		int hi = indices.ᜆ() - 2;

		while (lo <= hi)
		{
			int mid = (lo + hi) >> 1;
			int t = indices[mid];
			int tt = indices[mid + 1];
			if (key == t)
			{
				return mid;
			}
			if (t < key && key < tt)
			{
				if (exact)
				{
					return ~lo;
				}
				else
				{
					return mid;
				}
			}
			else if (key < t)
			{
				hi = mid - 1;
			}
			else
			{
				lo = mid + 1;
			}
		}
		return ~lo;
	}

	private readonly ArrayList values = new ArrayList();
	private readonly IntList indices = new IntList();
}
