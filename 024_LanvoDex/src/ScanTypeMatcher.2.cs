/*
 * Reads a scan type from the value token when constructed and matches only a context whose
 * ScanType is equal to it.
 */
using LanvoDex.General.Paper.Css;

partial class ScanTypeMatcher : AspectRatioBase, IAspectRatio
{
	public ScanTypeMatcher(CssTokenReader name, CssTokenReader value) : base(name, value)
	{
		scanType = CssEnumHelper.GetCodec<ScanType>().Parse(value.CurrentValue);
	}

	public override bool Matches(CssContext context)
	{
		return scanType == context.ScanType;
	}
}
