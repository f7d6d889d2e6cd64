/*
 * Tracks which character codes from 0 to 256 appear in text and writes a font whose width list
 * spans the lowest to the highest code seen. MarkUsedCharacters sets flags in usedChars and widens
 * the bounds held in maxChar (lowest) and minChar (highest). WriteData then writes the dictionary,
 * which reads those bounds and builds charsetTable from BuildEscapedName, and after it writes that
 * table and rangeWriter.
 */
using System;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;

internal partial class CharsetFontWriter : FontBase4
{
	internal CharsetFontWriter(PageContext document, string fontName, FontStyle style)
		: base(document, fontName, style, false)
	{
		// There is one flag per code from 0 to 256. maxChar starts at 256 and only ever moves
		// down.
		this.usedChars = new bool[257];
		this.maxChar = '\u0100';
		this.rangeWriter = new CharRangeWriter(document, this);
	}

	internal void MarkUsedCharacters(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			// A code above 256 indexes past usedChars and throws IndexOutOfRangeException, so text
			// should pass IsLatin1Only first; "Hi" leaves maxChar at 72 and minChar at 105.
			this.usedChars[(int)ch] = true;
			if (ch < this.maxChar)
			{
				this.maxChar = ch;
			}
			if (ch > this.minChar)
			{
				this.minChar = ch;
			}
		}
	}

	public override void WriteData(PdfWriter writer)
	{
		// charsetTable is assigned inside WriteFontDictionary, so that method must run before the
		// table is written.
		this.WriteFontDictionary(writer);
		this.charsetTable.WriteTo(writer);
		this.rangeWriter.__nb17ef6d19c7a5b1ee83b907c(writer);
	}

	private void WriteFontDictionary(PdfWriter writer)
	{
		writer.akup(this);
		int key = 17;
		writer.adly();
		writer.adlx(PdfNamedAction.b("FontDictionary ", key), PdfNamedAction.b("", key));
		writer.adlx(PdfNamedAction.b("FontFileReference", key), PdfNamedAction.b("", key));
		writer.adlx(PdfNamedAction.b("PostScriptFontName", key), string.Format(PdfNamedAction.b("FormatS", key), this.oob));
		writer.adlu(PdfNamedAction.b("FirstCharCode", key), (int)this.maxChar);
		writer.adlu(PdfNamedAction.b("LastCharCode", key), (int)this.minChar);
		this.charsetTable = new TextElement2(this.olm, this.BuildEscapedName());
		writer.adlx(PdfNamedAction.b("WClassReference", key), this.charsetTable.olq());
		writer.adlx(PdfNamedAction.b("DescendantFont", key), this.rangeWriter.olq());
		writer.adlx(PdfNamedAction.b("ExtensionDictionary", key), PdfNamedAction.b("EmptyString", key));
		writer.adlw();
		writer.akuq();
	}

	protected override void AppendStyleFlags()
	{
		StringBuilder builder = new StringBuilder(this.GetBaseFontName());
		int key = 14;
		// Both flags are tested first, because Bold Italic would otherwise match the Bold-only
		// branch.
		if ((this.onz & (FontStyle.Bold | FontStyle.Italic)) == (FontStyle.Bold | FontStyle.Italic))
		{
			builder.Append(PdfNamedAction.b("HyphenBoldItalic", key));
		}
		else if ((this.onz & FontStyle.Bold) == FontStyle.Bold)
		{
			builder.Append(PdfNamedAction.b("HyphenBold", key));
		}
		else if ((this.onz & FontStyle.Italic) == FontStyle.Italic)
		{
			builder.Append(PdfNamedAction.b("Italic", key));
		}
		this.oob = builder.ToString();
	}

	internal override string BuildEscapedName()
	{
		StringBuilder builder = new StringBuilder();
		int key = 17;
		builder.Append(PdfNamedAction.b("OpeningSquareBracket", key));
		// There is one entry per code from lowest to highest, and unused codes get a placeholder.
		// Marking "AC" gives entries for 65, 66 and 67, with 66 as the placeholder and two commas
		// between them. When maxChar exceeds minChar, only the brackets are emitted.
		for (char ch = this.maxChar; ch <= this.minChar; ch++)
		{
			if (this.usedChars[(int)ch])
			{
				GlyphInfo glyph = this.ooa.wxl().wvq((int)ch);
				builder.Append(this.__nb17ef6d19c7a5b1ee83b907c(glyph.ahrt()));
			}
			else
			{
				builder.Append(PdfNamedAction.b("EmptyMetricsReference", key));
			}
			if (ch < this.minChar)
			{
				builder.Append(PdfNamedAction.b("Comma", key));
			}
		}
		builder.Append(PdfNamedAction.b("ClosingSquareBracket", key));
		return builder.ToString();
	}

	private string GetBaseFontName()
	{
		string result = this.ooa.wxi();
		if (result == null)
		{
			result = this.ooa.wxg().Replace(PdfNamedAction.b(" ", 4), PdfNamedAction.b("EmptyString", 4));
		}
		return result;
	}

	internal override bool CanEmbed
	{
		get { return false; }
	}

	internal static bool IsLatin1Only(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			// Codes up to 256 pass, matching the 257 slots of usedChars, and an empty string
			// returns true.
			if ((int)text[i] > 256)
			{
				return false;
			}
		}
		return true;
	}
}
