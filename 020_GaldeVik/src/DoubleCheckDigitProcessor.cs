/*
 * Builds segments from the document and adds each non-blank one that either runs under lenient
 * check mode or passes a Code11 check-digit test. The returned count covers every segment built,
 * rejected ones included.
 */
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

	private static bool ValidateCheckDigit(BarcodeItem item)
	{
		string text = item.Text();
		// Texts longer than 10 characters carry two check digits, so 12 characters split into a
		// 10-character body and 2 digits; shorter texts carry one.
		bool hasTwoCheckDigits = text.Length > 10;
		string givenCheckDigits = (hasTwoCheckDigits ? text.Substring(text.Length - 2, 2) : text.Substring(text.Length - 1, 1));
		string checkDigits = null;
		string body = (hasTwoCheckDigits ? text.Substring(0, text.Length - 2) : text.Substring(0, text.Length - 1));
		CheckDigitBase encoder = new EncoderFactory().CreateEncoder(EncodingMode.Code11, body);
		string computed = null;
		if (encoder != null)
		{
			computed = encoder.ComputeCheckDigit();
		}
		if (computed != null)
		{
			checkDigits = computed;
		}
		if (checkDigits == null)
		{
			return false;
		}
		if (givenCheckDigits != checkDigits)
		{
			return false;
		}
		// Only a match moves the digits into Title and trims Text to the body.
		item.Title(checkDigits);
		item.Text(body);
		return true;
	}
}
