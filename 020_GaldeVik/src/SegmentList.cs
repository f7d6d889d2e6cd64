/*
 * List of segments whose Snapshot returns a new array of the same Segment objects, and whose
 * hiding indexer simply forwards to the base list.
 */
using System.Collections.Generic;

internal class SegmentList : List<Segment>
{
	internal SegmentList()
	{
	}

	internal SegmentList(int capacity)
		: base(capacity)
	{
	}

	internal Segment[] Snapshot()
	{
		return ToArray();
	}

	internal new Segment this[int index]
	{
		get
		{
			return base[index];
		}
		set
		{
			base[index] = value;
		}
	}
}
