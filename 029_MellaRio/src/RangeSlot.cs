/*
 * Pairs a spreadsheet range with its IPrioritized owner, both set and read without any checks.
 */
using MellaRio.Core.Spreadsheet;

internal class RangeSlot
{
	private XlsRange range;

	private IPrioritized owner;

	public XlsRange Range
	{
		get
		{
			return this.range;
		}
		set
		{
			this.range = value;
		}
	}

	internal IPrioritized Owner
	{
		get
		{
			return this.owner;
		}
		set
		{
			this.owner = value;
		}
	}
}
