/*
 * Prepares the barcode items of a document for extended encoding, rewriting each item's text
 * symbol by symbol and keeping only the items that pass. RenderAll collects the items, and
 * EncodeExtended rewrites each item's text through the Code93Encoder2 tables. Unless the
 * document's projection is Plain, VerifyCheckDigits then splits two trailing check symbols off the
 * rewritten text. It recomputes them from the remaining body through the AsciiMap table, which the
 * static constructor fills once.
 */
using System.Text;
using GaldeVik.WebUI;

internal class BarCodeHtmlEncoder
{
	/// <summary>
	/// Holds 128 entries filled by the static constructor and indexed by character code in
	/// VerifyCheckDigits, so every body character must be below 128 or the lookup throws.
	/// </summary>
	private static string[] AsciiMap;

	/// <summary>
	/// Returns the count of every collected item, including the ones EncodeExtended rejected and
	/// that were therefore not added to the document.
	/// </summary>
	internal static int RenderAll(Document2 document)
	{
		PathBuilderList items = BarcodeEncoder5.CollectItems(document, false, ServiceLocator.GetTokenReader());
		foreach (BarcodeItem item in items)
		{
			// EncodeExtended rewrites the item's text before deciding, so rejected items also come
			// back with altered text.
			if (EncodeExtended(item, document))
			{
				document.Add(item);
			}
		}
		return items.Count;
	}

	/// <summary>
	/// Walks the text with an index that advances by one per character, or by two when a prefix
	/// character and its partner form a known pair. It stores the rebuilt text and category on the
	/// item and returns whether the item should be kept.
	/// </summary>
	private static bool EncodeExtended(BarcodeItem item, Document2 document)
	{
		// Every DecodeString call in this method uses this key; the static constructor uses 15.
		int key = 11;
		StringBuilder stringBuilder = new StringBuilder();
		string text = item.Text();
		int num = 0;
		while (num < text.Length)
		{
			char b = item.Text()[num];
			if (b == '\u0081' && num == text.Length - 1)
			{
				break;
			}
			// Characters outside the range '+' through '.' are translated one at a time through
			// CharValues, and unmapped ones vanish from the output.
			if (b <= '*' || b >= '/')
			{
				if (Code93Encoder2.CharValues.ContainsKey(b))
				{
					stringBuilder.Append(Code93Encoder2.CharValues.GetValue(b));
				}
				num++;
				continue;
			}
			// The four characters '+', ',', '-' and '.' each start a possible two-character pair
			// with the character after them.
			string text2 = string.Empty;
			switch (b)
			{
			case '+':
				text2 = BarCodeHtmlHelper.DecodeString("", key);
				break;
			case ',':
				text2 = BarCodeHtmlHelper.DecodeString("", key);
				break;
			case '-':
				text2 = BarCodeHtmlHelper.DecodeString("", key);
				break;
			case '.':
				text2 = BarCodeHtmlHelper.DecodeString("", key);
				break;
			}
			// If the lookup for the prefix yields an empty string, the prefix alone is skipped and
			// the next character is processed normally.
			if (text2 == string.Empty)
			{
				num++;
				continue;
			}
			// The partner's CharValues value, cast to char, is added only when a next character
			// exists and is mapped. Otherwise text2 keeps just the prefix's string.
			char next = '\0';
			if (num + 1 < text.Length && Code93Encoder2.CharValues.ContainsKey(text[num + 1]))
			{
				next = (char)Code93Encoder2.CharValues.GetValue(text[num + 1]);
			}
			if (next != '\0')
			{
				text2 += next;
			}
			// A length of one means no partner was attached. The prefix is written through the
			// format template, and the index advances by one, so the following character is
			// handled on its own.
			if (text2.Length == 1)
			{
				stringBuilder.Append(string.Format(BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), text2, BarCodeHtmlHelper.DecodeString("", key)));
			}
			else if (Code93Encoder2.CharByKey.ContainsKey(text2))
			{
				// When the pair occupies the last two positions, both characters are written
				// separately into the four-part template instead of using the CharByKey
				// replacement.
				if (text2.Length == 2 && num == item.Text().Length - 2)
				{
					string on = BarCodeHtmlHelper.DecodeString("", key);
					object[] array = new object[4]
					{
						BarCodeHtmlHelper.DecodeString("", key),
						text2[0],
						BarCodeHtmlHelper.DecodeString("", key),
						text2[1]
					};
					text2 = string.Format(on, array);
					stringBuilder.Append(text2);
				}
				else
				{
					stringBuilder.Append(Code93Encoder2.CharByKey.GetValue(text2));
				}
				// Consumes the partner character, so with the increment below a matched pair
				// advances the index by two. A pair missing from CharByKey appends nothing and
				// advances by one.
				num++;
			}
			num++;
		}
		// The rewritten text is stored even if verification later fails.
		item.Category = EncodingMode.Extended;
		item.Text(stringBuilder.ToString());
		// A Plain projection skips check-digit verification entirely, so every item passes.
		if (((object)document as ShapeElement).Projection.GetKind() == ProjectionMode.Plain)
		{
			return true;
		}
		return VerifyCheckDigits(item);
	}

	private static bool VerifyCheckDigits(BarcodeItem item)
	{
		string text = item.Text();
		string checkText = "";
		// A check symbol is one character, or three characters when the text ends in ')'. For
		// example, "AB(x)7" yields check "7", then "(x)", giving "(x)7" and body "AB". The text
		// needs at least two characters or indexing throws.
		if (text[text.Length - 1] != ')')
		{
			checkText += text.Substring(text.Length - 1, 1);
			text = text.Remove(text.Length - 1, 1);
		}
		else
		{
			checkText += text.Substring(text.Length - 3, 3);
			text = text.Remove(text.Length - 3, 3);
		}
		// The second symbol is prepended, so checkText keeps the symbols in their original order.
		if (text[text.Length - 1] != ')')
		{
			checkText = text.Substring(text.Length - 1, 1) + checkText;
			text = text.Remove(text.Length - 1, 1);
		}
		else
		{
			checkText = text.Substring(text.Length - 3, 3) + checkText;
			text = text.Remove(text.Length - 3, 3);
		}
		string source = "";
		string chars = text;
		// Each body character is replaced by its AsciiMap entry to build the input for the check
		// computation.
		for (int i = 0; i < chars.Length; i++)
		{
			char ch = chars[i];
			source += AsciiMap[ch];
		}
		string computed = null;
		// A null encoder or a null result leaves computed as null, which counts as a failure
		// below.
		CheckDigitBase checkDigits = new EncoderFactory().CreateEncoder(EncodingMode.Extended, source);
		if (checkDigits != null)
		{
			string value = checkDigits.Compute();
			if (value != null)
			{
				computed = value;
			}
		}
		// Only an exact ordinal match with the peeled symbols keeps the item.
		if (computed == null || computed != checkText)
		{
			return false;
		}
		// On success the check symbols move to the title and the text keeps only the body.
		item.Title(computed);
		item.Text(text);
		return true;
	}

	/// <summary>
	/// Runs once before the first use of the class and fills AsciiMap with 128 decoded entries
	/// using key 15.
	/// </summary>
	static BarCodeHtmlEncoder()
	{
		int key = 15;
		AsciiMap = new string[]
		{
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key)
		};
	}
}
