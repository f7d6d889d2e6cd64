/*
 * Pairs a Span with a size, either parsed from strings against a context and list through
 * ChartModel.ayie or given directly as numbers.
 */
using System;
using System.Collections;

internal class ShapeEntry
{
	public Span Definition;

	public long Size;

	public ShapeEntry(string start, string end, string size, IDictionary context, ArrayList list)
	{
		Definition = new Span(start, end, context, list);
		Size = ChartModel.ayie(size, context, list);
	}

	public ShapeEntry(long start, long end, long size)
	{
		Definition = new Span(start, end);
		Size = size;
	}
}
