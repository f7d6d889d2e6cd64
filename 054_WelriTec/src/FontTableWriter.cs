using WelriTec;

/// <summary>
/// 写入文档的字体表
/// </summary>
/// <remarks>Writes the font table of the document</remarks>
internal class FontTableWriter
{
	private FontTableWriter()
	{
	}

	internal static void WriteFontTable(Document document, Utf8RtfWriter writer)
	{
		int key = 4;
		writer.jha(BookmarkStart.b("", key));
		writer.jha(BookmarkStart.b("", key));
		writer.jhf(BookmarkStart.b("", key), document.DefaultFontNameTable.log());
		writer.jhf(BookmarkStart.b("", key), document.DefaultFontNameTable.loh());
		writer.jhf(BookmarkStart.b("", key), document.DefaultFontNameTable.loi());
		writer.jhf(BookmarkStart.b("", key), document.DefaultFontNameTable.loj());
		writer.jhb();

		foreach (FontInfo font in document.FontInfoList)
		{
			writer.jha(BookmarkStart.b("", key));
			writer.jhf(BookmarkStart.b("", key), font.jat());

			if (StringHelper.nns(font.jav()))
			{
				if (font.jav().IndexOf(BookmarkStart.b("", key)) >= 0)
				{
					font.jaw(font.jav().Substring(0, font.jav().IndexOf(BookmarkStart.b("", key))));
				}

				writer.WriteNonEmptyString(BookmarkStart.b("", key), font.jav().Replace(BookmarkStart.b("", key), BookmarkStart.b("", key)));
			}

			if (font.jax() != null)
			{
				writer.WriteNonEmptyString(BookmarkStart.b("", key), StringHelper.nnn(font.jax()));
			}

			writer.WriteNonEmptyString(BookmarkStart.b("", key), ValueConverter2.FormatIntegerWidthNine(font.jay()));
			writer.WriteNonEmptyString(BookmarkStart.b("", key), BorderTypeConverter.zmz(font.jaz()));

			if (!font.jbb())
			{
				writer.jhg(BookmarkStart.b("", key));
			}

			writer.WriteNonEmptyString(BookmarkStart.b("", key), ColorFormatter.jpl(font.jba()));

			if (font.jbc() != null)
			{
				writer.jha(BookmarkStart.b("", key));
				writer.jhf(BookmarkStart.b("", key), HtmlColorCodec.ToGroupedHex(font.jbc(), 0));
				writer.jhf(BookmarkStart.b("", key), HtmlColorCodec.ToGroupedHex(font.jbc(), 4));
				writer.jhf(BookmarkStart.b("", key), HtmlColorCodec.ToGroupedHex(font.jbc(), 8));
				writer.jhf(BookmarkStart.b("", key), HtmlColorCodec.ToGroupedHex(font.jbc(), 12));
				writer.jhf(BookmarkStart.b("", key), HtmlColorCodec.ToGroupedHex(font.jbc(), 16));
				writer.jhf(BookmarkStart.b("", key), HtmlColorCodec.ToGroupedHex(font.jbc(), 20));
				writer.jhb();
			}

			writer.jhb();
		}

		writer.jhb();
	}
}
