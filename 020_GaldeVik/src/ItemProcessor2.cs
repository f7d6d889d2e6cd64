internal class ItemProcessor2
{
	internal static int ProcessItems(Document2 A_0)
	{
		PathBuilderList items = BarcodeEncoder.BuildSegments(A_0, false, (BarcodeTableBase)ServiceLocator.GetTextNormalizer());
		foreach (BarcodeItem item in items)
		{
			if ((A_0 as ShapeElement).Projection.GetCheckMode() != CheckMode.Strict || ValidateCheckDigit(item))
			{
				A_0.AddItem(item);
			}
		}
		return items.Count;
	}

	private static bool ValidateCheckDigit(BarcodeItem A_0)
	{
		string text = A_0.Text();
		string text2 = text.Substring(text.Length - 1, 1);
		string text3 = null;
		string text4 = text.Substring(0, text.Length - 1);
		CheckDigitBase r = new EncoderFactory().CreateEncoder(A_0.Category, text4);
		string text5 = null;
		if (r != null)
		{
			text5 = r.ComputeCheckDigit();
		}
		if (text5 == null)
		{
			return false;
		}
		text3 = text5;
		if (text3 != text2)
		{
			return false;
		}
		A_0.Title(text3);
		A_0.Text(text4);
		return true;
	}
}
