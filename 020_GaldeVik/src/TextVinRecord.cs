/// <summary>
/// Barcode item built from characters, or from text with points, that adds no members of its own.
/// </summary>
internal class TextVinRecord : BarcodeItem
{
	internal TextVinRecord(char[] chars, EncodingMode mode) : base(chars, mode)
	{
	}

	internal TextVinRecord(string text, EncodingMode mode, PointList points) : base(text, mode, points)
	{
	}
}
