using System;
using System.Collections.Generic;

internal class VinImporter
{
	/// <summary>
	/// Returns how many barcodes were collected, including ones that are rejected.
	/// </summary>
	internal static int ImportValid(Document2 document)
	{
		List<BarcodeItem> list = BarcodeEncoder.BuildSegments(document, false, ServiceLocator.GetRangeTable());
		int result;
		if (list.Count <= 0)
		{
			result = 0;
		}
		else
		{
			foreach (BarcodeItem item in list)
			{
				// An 18-character text starting with 'I' has that leading 'I' removed before the
				// length check.
				bool flag = item.Text().Length == 18 && item.Text()[0] == 'I';
				if (flag)
				{
					item.Text(item.Text().Remove(0, 1));
				}
				if (item.Text().Length != 17)
				{
					continue;
				}
				// Texts containing I, O or Q are skipped without being added.
				bool flag2 = item.Text().IndexOf('I') > -1;
				if (!flag2)
				{
					bool flag3 = item.Text().IndexOf('O') > -1;
					if (!flag3)
					{
						bool flag4 = item.Text().IndexOf('Q') > -1;
						if (!flag4)
						{
							item.Category = EncodingMode.Vin;
							// With no threshold mode, the check digit is not verified.
							bool flag5 = ((object)document as ShapeElement).Projection.ThresholdSettings == ThresholdMode.None;
							if (flag5 || VinImporter.HasValidCheckDigit(item))
							{
								document.AddResult(item);
							}
						}
					}
				}
			}
			result = list.Count;
		}
		return result;
	}

	private static bool HasValidCheckDigit(BarcodeItem item)
	{
		string text = item.Text();
		// The check digit sits at position nine, index 8.
		char c = text[8];
		string text2 = c.ToString();
		string text3 = null;
		string input = text;
		CheckDigitBase checkDigit = new EncoderFactory().CreateEncoder(item.Category, input);
		if (checkDigit != null)
		{
			text3 = checkDigit.ComputeCheckDigit();
		}
		// A missing encoder or a mismatch rejects the item, leaving its title unchanged.
		if (text3 == null || text3 != text2)
		{
			return false;
		}
		item.Title(text3);
		item.Text(input);
		return true;
	}
}
