/// <summary>
/// Prepares input for Transform: runs it through EncodingTables.StripAndPad with marker "110" and
/// width yo (13), makes sure it starts with "110", then prepends "110110".
/// </summary>
internal class EncodedBarcode : BarcodeEncoder6
{
	private int yo;

	internal EncodedBarcode(BarcodeControl A_0)
		: base(A_0)
	{
		yo = 13;
	}

	internal string Normalize(string A_0)
	{
		string text = EncodingTables.StripAndPad(A_0, "110", yo);
		if (!text.StartsWith("110"))
		{
			text = "110" + text;
			text = EncodingTables.StripAndPad(text, "110", yo);
		}
		text = text.Insert(0, "110");
		text = text.Insert(3, "110");
		return text;
	}

	internal override string Decode(string A_0)
	{
		return Transform(Normalize(A_0), true);
	}
}
