/*
 * Keeps an ordered list of Triplet entries, treating Major as an id and Minor and Build as the
 * start and end positions of a range. Lookups match id and exact positions, and many of them
 * append an entry when nothing matches. Other methods shift, reset or remap positions in place for
 * one id as positions are inserted, removed or moved. The position 65535 is special: FindIndex and
 * FindMatchingIndices read -1 as 65535 and add it on a miss, and AdjustRangesAt sets covered
 * ranges to it.
 */
using System;
using System.Collections;

internal class SegmentList : CollectionBase
{
	/// <summary>
	/// Moves entries with this id to the front and keeps their relative order; insertAt counts the
	/// matches already placed. Example: ids [5,3,5,3] with id 3 become [3,3,5,5].
	/// </summary>
	internal void MoveToFront(int id)
	{
		int insertAt = 0;
		for (int i = 0; i < Count; i++)
		{
			Triplet segment = (Triplet)InnerList[i];
			if (segment.Major != id)
			{
				continue;
			}
			// A matching segment already at insertAt is left where it is.
			if (i - insertAt > 0)
			{
				InnerList.RemoveAt(i);
				InnerList.Insert(insertAt, segment);
			}
			insertAt++;
		}
	}

	/// <summary>
	/// Appends three values per entry to the end of values, in the order Major, Minor, Build.
	/// </summary>
	internal void CopyValuesTo(ArrayList values)
	{
		for (int i = 0; i < Count; i++)
		{
			Triplet segment = (Triplet)InnerList[i];
			values.Add(segment.Major);
			values.Add(segment.Minor);
			values.Add(segment.Build);
		}
	}

	public Triplet this[int index]
	{
		get
		{
			// An index at or past Count gives null instead of an exception, but a negative index
			// still fails inside InnerList.
			if (index < InnerList.Count)
			{
				return (Triplet)InnerList[index];
			}
			return null;
		}
	}

	internal void CopyFrom(SegmentList source)
	{
		InnerList.Clear();
		for (int i = 0; i < source.Count; i++)
		{
			Triplet segment = source[i];
			// Each entry is rebuilt, so later in-place edits to either list do not reach the
			// other.
			Triplet copy = new Triplet(segment.Major, segment.Minor, segment.Build);
			InnerList.Add(copy);
		}
	}

	/// <summary>
	/// Returns the index of an exact match, so this path never appends a duplicate.
	/// </summary>
	internal int FindOrAdd(ushort id, ushort start, ushort end)
	{
		for (int i = 0; i < Count; i++)
		{
			Triplet segment = (Triplet)InnerList[i];
			if (segment.Major == id && segment.Minor == start && segment.Build == end)
			{
				return i;
			}
		}
		Triplet added = new Triplet(id, start, end);
		InnerList.Add(added);
		return InnerList.Count - 1;
	}

	/// <summary>
	/// Appends without checking for an existing equal entry.
	/// </summary>
	internal int Append(ushort id, ushort start, ushort end)
	{
		Triplet segment = new Triplet(id, start, end);
		InnerList.Add(segment);
		return Count - 1;
	}

	internal void AdjustRangesAt(ushort position, int id)
	{
		for (int i = 0; i < Count; i++)
		{
			Triplet segment = (Triplet)InnerList[i];
			if (segment.Major != id)
			{
				continue;
			}
			// A position before the range shifts both ends down by one unless either end is 65534
			// or more. A position inside the range sets both ends to 65535. Example: range 4..7
			// becomes 3..6 for position 2, or 65535..65535 for position 5.
			if (position < segment.Minor)
			{
				if (position < segment.Build && segment.Minor < 65534 && segment.Build < 65534)
				{
					segment.Minor--;
					segment.Build--;
				}
			}
			else if (position <= segment.Build)
			{
				segment.Minor = 65535;
				segment.Build = 65535;
			}
		}
	}

	internal void ExtendRanges(int id, int start, int end)
	{
		for (int i = 0; i < Count; i++)
		{
			Triplet segment = (Triplet)InnerList[i];
			if (segment.Major != id)
			{
				continue;
			}
			// Only ends in [start, end) move up by one. Example: with start 2 and end 10, range
			// 3..12 becomes 4..12.
			if (segment.Minor < end && segment.Minor >= start)
			{
				segment.Minor++;
			}
			if (segment.Build < end && segment.Build >= start)
			{
				segment.Build++;
			}
		}
		// After the shift, a one-position entry at start is appended for this id.
		Triplet added = new Triplet((ushort)id, (ushort)start, (ushort)start);
		InnerList.Add(added);
	}

	internal void UpdateRange(int id, int from, int to)
	{
		for (int i = 0; i < Count; i++)
		{
			Triplet segment = (Triplet)InnerList[i];
			if (segment.Major != id)
			{
				continue;
			}
			// The start equals from: a one-position range moves to to as a whole. Otherwise the
			// start moves to to when to is below the end, or else the end drops by one.
			if (from == segment.Minor)
			{
				if (from == segment.Build)
				{
					segment.Minor = (ushort)to;
					segment.Build = (ushort)to;
				}
				else if (to < segment.Build)
				{
					segment.Minor = (ushort)to;
				}
				else
				{
					segment.Build--;
				}
			}
			else if (from > segment.Minor)
			{
				if (from == segment.Build)
				{
					if (to > segment.Minor)
					{
						segment.Build = (ushort)to;
					}
					else
					{
						segment.Minor++;
					}
				}
				else if (from > segment.Build)
				{
					if (to <= segment.Build)
					{
						segment.Build++;
						if (to <= segment.Minor)
						{
							segment.Minor++;
						}
					}
				}
				else if (to < segment.Build)
				{
					if (to <= segment.Minor)
					{
						segment.Minor++;
					}
				}
				else
				{
					segment.Build--;
				}
			}
			else if (to >= segment.Minor)
			{
				segment.Minor--;
				if (to >= segment.Build)
				{
					segment.Build--;
				}
			}
		}
	}

	internal int FindOrAddSegment(int id, int start, int end)
	{
		for (int i = 0; i < Count; i++)
		{
			Triplet segment = (Triplet)InnerList[i];
			if (segment.Major == id && start == segment.Minor && end == segment.Build)
			{
				return i;
			}
		}
		Triplet added = new Triplet((ushort)id, (ushort)start, (ushort)end);
		InnerList.Add(added);
		return Count - 1;
	}

	internal int ResolveSegment(bool addIfMissing, int id, int position)
	{
		// FindIndex already appends on a miss at 65535, so addIfMissing only matters for other
		// positions.
		int index = FindIndex(id, position);
		if (addIfMissing && index == -1)
		{
			Triplet segment = new Triplet((ushort)id, (ushort)position, (ushort)position);
			InnerList.Add(segment);
			return Count - 1;
		}
		return index;
	}

	internal int FindIndex(int id, int position)
	{
		if (position == -1)
		{
			position = 65535;
		}
		for (int i = 0; i < Count; i++)
		{
			Triplet segment = (Triplet)InnerList[i];
			if (segment.Major == id && position == segment.Minor && position == segment.Build)
			{
				return i;
			}
		}
		// On a miss, only the 65535 position is appended. Any other position returns -1.
		if (position != 65535)
		{
			return -1;
		}
		Triplet added = new Triplet((ushort)id, (ushort)position, (ushort)position);
		InnerList.Add(added);
		return Count - 1;
	}

	internal int[] FindMatchingIndices(int id, int position)
	{
		if (position == -1)
		{
			position = 65535;
		}
		ArrayList matches = new ArrayList();
		for (int i = 0; i < Count; i++)
		{
			Triplet segment = (Triplet)InnerList[i];
			if (segment.Major == id && position == segment.Minor && position == segment.Build)
			{
				matches.Add(i);
			}
		}
		// A miss gives a one-element array: -1, or the index of the newly appended 65535 entry.
		if (matches.Count == 0)
		{
			if (position != 65535)
			{
				return new int[1] { -1 };
			}
			Triplet added = new Triplet((ushort)id, (ushort)position, (ushort)position);
			int[] result = new int[1];
			result[0] = InnerList.Add(added);
			return result;
		}
		int[] indices = new int[matches.Count];
		for (int j = 0; j < indices.Length; j++)
		{
			indices[j] = (int)matches[j];
		}
		return indices;
	}

	internal int IndexOfSegment(int id, int start, int end)
	{
		for (int i = 0; i < Count; i++)
		{
			Triplet segment = (Triplet)InnerList[i];
			if (segment.Major == id && start == segment.Minor && end == segment.Build)
			{
				return i;
			}
		}
		return -1;
	}

	internal int GetOrAddSegment(int id, int start, int end, bool addIfMissing)
	{
		for (int i = 0; i < Count; i++)
		{
			Triplet segment = (Triplet)InnerList[i];
			if (segment.Major == id && start == segment.Minor && end == segment.Build)
			{
				return i;
			}
		}
		// Same search as IndexOfSegment, except that Append runs when addIfMissing is set.
		if (!addIfMissing)
		{
			return -1;
		}
		return Append((ushort)id, (ushort)start, (ushort)end);
	}

	internal int GetIdAt(int index)
	{
		// For an index past the end the indexer returns null, so this line throws.
		return this[index].Major;
	}

	internal int GetStartAt(int index)
	{
		return this[index].Minor;
	}

	internal void RemapByTable(int id, Hashtable table)
	{
		for (int i = 0; i < Count; i++)
		{
			Triplet segment = (Triplet)InnerList[i];
			if (segment.Major != id)
			{
				continue;
			}
			int start = segment.Minor;
			int end = segment.Build;
			// The table maps old positions to new ones; an end with no entry keeps its value.
			if (table[start] != null)
			{
				segment.Minor = (ushort)(int)table[start];
			}
			if (table[end] != null)
			{
				segment.Build = (ushort)(int)table[end];
			}
		}
	}

	internal int FindStartFor(Workbook2 workbook, int index)
	{
		Triplet segment = this[index];
		// Returns Minor only when the entry's id equals workbook.red() and the range covers one
		// position, and returns -1 otherwise.
		if (workbook.red() != segment.Major)
		{
			return -1;
		}
		if (segment.Minor == segment.Build)
		{
			return segment.Minor;
		}
		return -1;
	}
}
