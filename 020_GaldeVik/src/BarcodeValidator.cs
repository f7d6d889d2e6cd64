/*
 * Reads symbols from a document and keeps those of at least 13 characters whose first three match
 * a decoded prefix. Each such symbol is marked Prefixed, then added when the projection is linear
 * or its check digit verifies. The count returned is of all symbols read.
 */
using GaldeVik;

internal class BarcodeValidator
{
	internal static int ProcessItems(Document2 document)
	{
		PathBuilderList list = BarcodeEncoder8.ReadSymbols(document);
		foreach (BarcodeItem item in list)
		{
			if (!HasPrefix(item))
			{
				continue;
			}
			// Category must be set first because SplitCheckDigit picks its encoder from it.
			item.Category = EncodingMode.Prefixed;
			if ((document as ShapeElement).Projection.GetKind() == ProjectionKind.Linear || SplitCheckDigit(item))
			{
				document.AddItem(item);
			}
		}
		return list.Count;
	}

	/// <summary>
	/// Treats the last character as the check digit. On a match, the digit moves to Title and Text
	/// keeps the rest. Length is assured by HasPrefix.
	/// </summary>
	private static bool SplitCheckDigit(BarcodeItem item)
	{
		string str = item.Text();
		string text = str.Substring(str.Length - 1, 1);
		string text2 = null;
		string body = str.Substring(0, str.Length - 1);
		CheckDigitBase calculator = new EncoderFactory().CreateEncoder(item.Category, body);
		if (calculator != null)
		{
			text2 = calculator.ComputeCheckDigit();
		}
		if (text2 == null || text2 != text)
		{
			return false;
		}
		item.Title(text2);
		item.Text(body);
		return true;
	}

	private static bool HasPrefix(BarcodeItem item)
	{
		string text = item.Text();
		// Characters are stored even when the prefix test fails.
		item.SetChars(text.ToCharArray());
		if (text.Length >= 13)
		{
			string a = text.Substring(0, 3);
			if (a != GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 2))
			{
				return false;
			}
			return true;
		}
		return false;
	}

	public BarcodeValidator()
	{
	}
}
