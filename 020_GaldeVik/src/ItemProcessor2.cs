/// <summary>
/// Builds segments with the text normalizer and adds each one to the document unless strict check
/// mode is set and its single trailing check digit fails. That digit is computed by an encoder
/// chosen from the item's own category, and the returned count includes rejected segments.
/// </summary>
internal class ItemProcessor2
{
	internal static int ProcessItems(Document2 A_0)
	{
		PathBuilderList items = BarcodeEncoder.BuildSegments(A_0, false, ServiceLocator.GetTextNormalizer());
		foreach (BarcodeItem item in items)
		{
			if ((A_0 as ShapeElement).Projection.GetCheckMode() != CheckMode.Strict || ValidateCheckDigit(item))
			{
				A_0.AddItem(item);
			}
		}
		return items.Count;
	}

	private static bool ValidateCheckDigit(BarcodeItem item)
	{
		string text = item.Text();
		string givenCheckDigit = text.Substring(text.Length - 1, 1);
		string checkDigit = null;
		string body = text.Substring(0, text.Length - 1);
		CheckDigitBase encoder = new EncoderFactory().CreateEncoder(item.Category, body);
		string computed = null;
		if (encoder != null)
		{
			computed = encoder.ComputeCheckDigit();
		}
		if (computed == null)
		{
			return false;
		}
		checkDigit = computed;
		if (checkDigit != givenCheckDigit)
		{
			return false;
		}
		// On a match the digit moves into Title and Text keeps only the body.
		item.Title(checkDigit);
		item.Text(body);
		return true;
	}
}
