/*
 * Turns document segments into VIN results: an 18-character text led by 'I' loses that letter, and
 * only 17-character texts with no I, O or Q are marked as VIN and added, if thresholding is off or
 * their check digit matches.
 */
using System;
using System.Collections.Generic;

internal class VinImporter
{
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
				// For example, an 18-character "I…" becomes its last 17 characters.
				bool hasLeadingI = item.Text().Length == 18 && item.Text()[0] == 'I';
				if (hasLeadingI)
				{
					item.Text(item.Text().Remove(0, 1));
				}
				if (item.Text().Length != 17)
				{
					continue;
				}
				bool hasI = item.Text().IndexOf('I') > -1;
				if (!hasI)
				{
					bool hasO = item.Text().IndexOf('O') > -1;
					if (!hasO)
					{
						bool hasQ = item.Text().IndexOf('Q') > -1;
						if (!hasQ)
						{
							item.Category = EncodingMode.Vin;
							// With no thresholding the check digit is not verified.
							bool noThreshold = ((object)document as ShapeElement).Projection.ThresholdSettings == ThresholdMode.None;
							if (noThreshold || VinImporter.HasValidCheckDigit(item))
							{
								document.AddResult(item);
							}
						}
					}
				}
			}
			// Returns how many segments were built, not how many were added.
			result = list.Count;
		}
		return result;
	}

	private static bool HasValidCheckDigit(BarcodeItem item)
	{
		string text = item.Text();
		// The given check digit sits at index 8, the ninth character.
		char c = text[8];
		string givenCheckDigit = c.ToString();
		string computedCheckDigit = null;
		string input = text;
		CheckDigitBase checkDigit = new EncoderFactory().CreateEncoder(item.Category, input);
		if (checkDigit != null)
		{
			computedCheckDigit = checkDigit.ComputeCheckDigit();
		}
		// A missing encoder, and so a null computed digit, rejects the item.
		if (computedCheckDigit == null || computedCheckDigit != givenCheckDigit)
		{
			return false;
		}
		// On a match the computed digit becomes the item's title.
		item.Title(computedCheckDigit);
		item.Text(input);
		return true;
	}
}
