internal partial class ScanTypeCondition : CssActionBase, ICondition
{
	/// <summary>
	/// The scan type is parsed once, from the value token's text, through the registered ScanType
	/// converter.
	/// </summary>
	public ScanTypeCondition(Token name, Token value) : base(name, value)
	{
		scanType = CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.ScanType>().Parse(value.Value);
	}

	public override bool Matches(MediaContext context)
	{
		return scanType == context.Scan;
	}
}
