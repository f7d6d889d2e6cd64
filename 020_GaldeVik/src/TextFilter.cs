/// <summary>
/// Keeps BarcodeDrawer's behaviour but pads text through EncodingTables.StripAndPad with
/// StartPattern and width 6.
/// </summary>
internal class TextFilter : BarcodeDrawer
{
	internal TextFilter(BarcodeControl control) : base(control)
	{
	}

	internal override string Pad(string text)
	{
		return EncodingTables.StripAndPad(text, EncodingTables.StartPattern, 6);
	}
}
