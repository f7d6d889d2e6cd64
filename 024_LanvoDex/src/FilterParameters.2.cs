/*
 * Keeps an enabled flag, an integer array and a count given at construction, and hands the context
 * to the base class.
 */
using System.Runtime.CompilerServices;

internal class FilterParameters : MatrixWriterBase
{
	private bool enabled;

	private int count;

	private int[] values;

	public FilterParameters(DecodingContext context, bool enabled, int[] values, int count)
		: base(context)
	{
		this.enabled = enabled;
		this.values = values;
		this.count = count;
	}
}
