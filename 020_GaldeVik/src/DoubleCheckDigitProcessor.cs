using System;

internal class DoubleCheckDigitProcessor
{
	internal static int ProcessItems(Document2 A_0)
	{
		PathBuilderList items = BarcodeEncoder.BuildSegments(A_0, false, ServiceLocator.GetCursorSource());
		foreach (BarcodeItem item in items)
		{
			if (item.Text() != null && item.Text().Trim() != "" && ((A_0 as ShapeElement).Projection.GetCheckMode() == CheckMode.Lenient || ValidateCheckDigit(item)))
			{
				A_0.AddItem(item);
			}
		}
		return items.Count;
	}

	private static bool ValidateCheckDigit(BarcodeItem A_0)
	{
		string text = A_0.Text();
		bool flag = text.Length > 10;
		string text2 = (flag ? text.Substring(text.Length - 2, 2) : text.Substring(text.Length - 1, 1));
		string text3 = null;
		string text4 = (flag ? text.Substring(0, text.Length - 2) : text.Substring(0, text.Length - 1));
		CheckDigitBase r = new EncoderFactory().CreateEncoder(EncodingMode.Code11, text4);
		string text5 = null;
		if (r != null)
		{
			text5 = r.ComputeCheckDigit();
		}
		if (text5 != null)
		{
			text3 = text5;
		}
		if (text3 == null)
		{
			return false;
		}
		if (text2 != text3)
		{
			return false;
		}
		A_0.Title(text3);
		A_0.Text(text4);
		return true;
	}
}
