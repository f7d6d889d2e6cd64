/*
 * Holds a segment's bounds and a value, either parsed from strings against variables and formulas
 * or taken directly as numbers.
 */
using System.Collections;

internal class ArchiveEntry2
{
	public SegmentBounds Header;

	public long Value;

	public ArchiveEntry2(string first, string last, string value, IDictionary variables, ArrayList formulas)
	{
		Header = new SegmentBounds(first, last, variables, formulas);
		Value = PresetGeometry.ParseValue(value, variables, formulas);
	}

	public ArchiveEntry2(long first, long last, long value)
	{
		Header = new SegmentBounds(first, last);
		Value = value;
	}
}
