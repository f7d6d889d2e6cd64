/*
 * A pair selector that parses its value text into a ScanType once, at construction. It matches an
 * element only when the element's context reports that same scan type.
 */
using LanvoDex.General.Paper.Css;

internal class ScanTypeSelector : PairSelector, IMatchable
{
	private ScanType scanType;

	public override bool Matches(ElementContext context)
	{
		return scanType == context.GetScanType();
	}

	bool IMatchable.Matches(ElementContext context)
	{
		return Matches(context);
	}

	public ScanTypeSelector(TokenReader name, TokenReader value) : base(name, value)
	{
		scanType = EnumParser.For<ScanType>().Parse(value.GetText());
	}
}
