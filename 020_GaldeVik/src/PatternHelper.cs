/*
 * Reads the document's symbols. Each one with the matching prefix is trimmed, given a category
 * and, unless the projection test matches, a recomputed check digit, then handed back to the
 * document.
 */
using System.Collections.Generic;
using GaldeVik.WebUI;

internal class PatternHelper
{
	internal static int CountEntries(Document2 document)
	{
		BarcodeItem item = null;
		PathBuilderList items = BarcodeEncoder8.ReadSymbols(document);
		using (List<BarcodeItem>.Enumerator enumerator = items.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				item = enumerator.Current;
				if (TrimPrefix(item))
				{
					item.Category = EncodingMode.ᜮ;
					// The document must also be a ShapeElement here, since the as-cast otherwise
					// yields null.
					if ((document as ShapeElement).Projection.ᜂ() != sprំ.ᜂ)
					{
						FixCheckDigit(item);
					}
					document.ᜁ(item);
				}
			}
		}
		// Counts every item read, not only the rewritten ones.
		return items.Count;
	}

	private static void FixCheckDigit(BarcodeItem item)
	{
		string text = item.Text();
		string checkDigit = null;
		// After TrimPrefix the text has eight characters, so body holds the first seven. If there
		// is no encoder or no computed digit, checkDigit stays null and the text shrinks to those
		// seven.
		string body = text.Substring(0, text.Length - 1);
		CheckDigitBase encoder = new EncoderFactory().CreateEncoder(item.Category, body);
		if (encoder != null)
		{
			string computed = encoder.ᜀ();
			if (computed != null)
			{
				checkDigit = computed;
			}
		}
		item.Title(checkDigit);
		item.Text(body.Substring(0, 7) + checkDigit);
	}

	private static bool TrimPrefix(BarcodeItem item)
	{
		string text = item.Text();
		// Chars are taken from the untrimmed text. A match keeps the eight characters from index 3
		// through index 10.
		item.SetChars(text.ToCharArray());
		if (text.Length >= 13)
		{
			if (text.IndexOf(BarCodeHtmlHelper.DecodeString("", 9)) == 0)
			{
				item.Text(item.Text().Substring(3, 8));
				return true;
			}
			return false;
		}
		return false;
	}
}
