/*
 * Writes the document's font table through Utf8RtfWriter. An outer group holds the four standard
 * font names. Then one group is written per FontInfo in document.FontInfoList, with its name,
 * optional alternate name and Panose bytes, charset, family, a mark for non-TrueType fonts, pitch
 * and an optional signature subgroup. Every jha call is matched by a jhb call; the second jha at
 * the start stays open across the loop and is closed by the final jhb.
 */
using WelriTec;

/// <summary>
/// 写入文档的字体表
/// </summary>
/// <remarks>Writes the font table of the document</remarks>
internal class FontTableWriter
{
	/// <summary>
	/// Private, so the class is only used through its static method.
	/// </summary>
	private FontTableWriter()
	{
	}

	internal static void WriteFontTable(Document document, Utf8RtfWriter writer)
	{
		int key = 4;
		writer.jha(BookmarkStart.b("", key));
		writer.jha(BookmarkStart.b("", key));
		writer.jhf(BookmarkStart.b("", key), document.StandardNonFarEastFont);
		writer.jhf(BookmarkStart.b("", key), document.StandardAsciiFont);
		writer.jhf(BookmarkStart.b("", key), document.StandardFarEastFont);
		writer.jhf(BookmarkStart.b("", key), document.StandardBidiFont);
		writer.jhb();

		foreach (FontInfo font in document.FontInfoList)
		{
			writer.jha(BookmarkStart.b("", key));
			writer.jhf(BookmarkStart.b("", key), font.FontName);

			if (StringHelper.nns(font.AltName))
			{
				if (font.AltName.IndexOf(BookmarkStart.b("", key)) >= 0)
				{
					// Truncates AltName at the first match on the FontInfo object itself, so the
					// shortened name stays in the document after writing.
					font.AltName = font.AltName.Substring(0, font.AltName.IndexOf(BookmarkStart.b("", key)));
				}

				writer.WriteText(BookmarkStart.b("", key), font.AltName.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key)));
			}

			if (font.Panose != null)
			{
				writer.WriteText(BookmarkStart.b("", key), Utilities.BytesToHexString(font.Panose));
			}

			writer.WriteText(BookmarkStart.b("", key), ValueConverter2.FormatIntegerWidthNine(font.Charset));
			writer.WriteText(BookmarkStart.b("", key), CharacterCodes.FontFamilyKindToName((Alignment4)font.Family));

			if (!font.IsTrueType)
			{
				writer.jhg(BookmarkStart.b("", key));
			}

			writer.WriteText(BookmarkStart.b("", key), CharacterCodes.FontPitchToName(font.Pitch));

			if (font.Signature != null)
			{
				writer.jha(BookmarkStart.b("", key));
				// The signature is written as six values, read at offsets 0 to 20 in steps of 4.
				writer.jhf(BookmarkStart.b("", key), HtmlColorCodec.ToGroupedHex(font.Signature, 0));
				writer.jhf(BookmarkStart.b("", key), HtmlColorCodec.ToGroupedHex(font.Signature, 4));
				writer.jhf(BookmarkStart.b("", key), HtmlColorCodec.ToGroupedHex(font.Signature, 8));
				writer.jhf(BookmarkStart.b("", key), HtmlColorCodec.ToGroupedHex(font.Signature, 12));
				writer.jhf(BookmarkStart.b("", key), HtmlColorCodec.ToGroupedHex(font.Signature, 16));
				writer.jhf(BookmarkStart.b("", key), HtmlColorCodec.ToGroupedHex(font.Signature, 20));
				writer.jhb();
			}

			writer.jhb();
		}

		writer.jhb();
	}
}
