using LanvoDex.General.Paper.Css;

/// <summary>
/// Media condition on the scan type of the output.
/// </summary>
internal class ScanTypeCondition : AspectRatioBase, IMediaCondition
{
	private ScanType scanType;

	public ScanTypeCondition(TokenReader name, TokenReader value) : base(name, value)
	{
		scanType = EnumParser.GetParser<ScanType>().Parse(value.GetValue());
	}

	public override bool Matches(MediaInfo media)
	{
		return scanType == media.GetScanType();
	}
}
