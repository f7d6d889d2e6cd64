/*
 * Scans a document's barcode segments and keeps those whose text is seven characters of digits and
 * '-', optionally preceded by one more '-', tagging them as EAN-8 and adding them back to the
 * document. ValidateAll drives the work. It asks BarcodeEncoder for the segments, rewrites each
 * segment's characters through ToCodeChars using the shared tokens table, and filters each segment
 * by length and content. Unless the document's projection is Raw, it then calls VerifyCheckDigit,
 * which also splits the check digit off the text. The static constructor fills the tokens table
 * once, before any of this runs.
 */
using System;
using System.Collections.Generic;
using GaldeVik.WebUI;

internal class Dispatcher
{
	/// <summary>
	/// Lookup table for ToCodeChars: the position of each entry is the character code it is
	/// replaced with, so reordering entries changes every produced code.
	/// </summary>
	private static string[] tokens;

	/// <summary>
	/// Returns the number of segments BarcodeEncoder produced, not the number accepted and added.
	/// The document must also be a ShapeElement: otherwise the as-cast below yields null and
	/// reading Projection throws.
	/// </summary>
	internal static int ValidateAll(Document2 document)
	{
		PathBuilderList items = BarcodeEncoder.BuildSegments(document, false, ServiceLocator.GetRangeTable());
		if (items.Count > 0)
		{
			foreach (BarcodeItem item in items)
			{
				// Every segment gets its code characters set from its current text before any
				// filtering, so rejected segments are changed too.
				item.SetChars(ToCodeChars(item.Text()));
				// Only lengths 7 and 8 go on; the 8 form must be the 7 form with one leading '-'.
				if (item.Text().Length != 7 && item.Text().Length != 8)
				{
					continue;
				}
				bool invalid = false;
				string text = item.Text();
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					if (c != '-' && !char.IsDigit(c))
					{
						invalid = true;
						break;
					}
				}
				if (invalid)
				{
					continue;
				}
				// An eight-character text passes only when its first character is '-', as in
				// "-1234567".
				if (item.Text().Length == 8 && item.Text()[0] != '-')
				{
					continue;
				}
				// The category is set before the check-digit test because VerifyCheckDigit passes
				// it to the encoder factory.
				item.Category = EncodingMode.Ean8;
				bool prefixed = item.Text().Length == 8;
				// The leading '-' is removed so that the check digit is read from a bare
				// seven-character text, and it is put back after the check succeeds.
				if (prefixed)
				{
					item.Text(item.Text().Remove(0, 1));
				}
				// Raw projections skip the check, so their text keeps all seven characters;
				// otherwise a passing check shortens the text. For example, "-1234567" becomes
				// "1234567", and if the encoder computes "7" the item gets the title "7" and the
				// text "123456", and finally "-123456".
				if (((object)document as ShapeElement).Projection.GetKind() != ProjectionKind.Raw && !VerifyCheckDigit(item))
				{
					continue;
				}
				if (prefixed)
				{
					item.Text("-" + item.Text());
				}
				document.Add(item);
			}
		}
		return items.Count;
	}

	/// <summary>
	/// Replaces, in table order, every occurrence of each non-empty token with the single character
	/// whose code is that token's index. Replacements for earlier entries are already in the text
	/// when later entries are searched, so a later token can match text produced by an earlier one.
	/// </summary>
	private static char[] ToCodeChars(string value)
	{
		string text = value;
		// A token left empty (its hidden string) replaces nothing.
		for (int i = 0; i < tokens.Length; i++)
		{
			if (tokens[i].Length > 0) text = text.Replace(tokens[i], new string(new char[1] { (char)i }));
		}
		return text.ToCharArray();
	}

	/// <summary>
	/// Treats the last character as the check digit and the rest as the body, and asks an encoder
	/// chosen by the item's category to compute the digit for that body. A missing encoder, a null
	/// result or any mismatch returns false and leaves the item unchanged. The text must be
	/// non-empty, or the Substring calls throw.
	/// </summary>
	private static bool VerifyCheckDigit(BarcodeItem item)
	{
		string text = item.Text();
		string checkDigit = text.Substring(text.Length - 1, 1);
		string computed = null;
		string body = text.Substring(0, text.Length - 1);
		CheckDigitBase encoder = new EncoderFactory().CreateEncoder(item.Category, body);
		if (encoder != null)
		{
			string value = encoder.ComputeCheckDigit();
			if (value != null)
			{
				computed = value;
			}
		}
		if (computed == null || computed != checkDigit)
		{
			return false;
		}
		// Only on success is the check digit moved into the title and removed from the text.
		item.Title(computed);
		item.Text(body);
		return true;
	}

	/// <summary>
	/// Runs once before Dispatcher is first used, so tokens is filled before ValidateAll or
	/// ToCodeChars read it.
	/// </summary>
	static Dispatcher()
	{
		int key = 0;
		tokens = new string[]
		{
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key),
			BarCodeHtmlHelper.DecodeString("", key)
		};
	}
}
