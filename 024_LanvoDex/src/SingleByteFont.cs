/*
 * Describes a font whose text uses one-byte codes from 0 to 256. MarkUsedChars records which
 * characters appear, along with the lowest and highest of them. WriteContent then writes a font
 * dictionary with that range, a subset file object built from a width list over the range, and a
 * custom encoding object. Characters must be marked before WriteContent, because the range and the
 * width list are read at that point.
 */
using System;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;

internal class SingleByteFont : FontBase2
{
	/// <summary>
	/// Indexed directly by character, so it covers 0 through 256.
	/// </summary>
	private bool[] usedChars;
	/// <summary>
	/// Starts at 256 while lastChar starts at 0, so the first marked character sets both ends of
	/// the range.
	/// </summary>
	private char firstChar;
	private char lastChar;
	private EncodingWriter customEncoding;
	private SubsetFileWriter subsetFile;

	internal SingleByteFont(PdfWriterContext document, string baseFont, FontStyle fontStyle)
		: base(document, baseFont, fontStyle, false)
	{
		this.usedChars = new bool[257];
		this.firstChar = '\u0100';
		customEncoding = new EncodingWriter(document, this);
	}

	/// <summary>
	/// Any character above 256 indexes past usedChars and throws IndexOutOfRangeException, so text
	/// should first pass IsSingleByteText.
	/// </summary>
	internal void MarkUsedChars(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			usedChars[ch] = true;
			if (ch < firstChar)
				firstChar = ch;
			if (ch > lastChar)
				lastChar = ch;
		}
	}

	/// <summary>
	/// WriteFontDictionary must run first because it creates subsetFile, which is null until then.
	/// </summary>
	public override void WriteContent(ContentWriter writer)
	{
		WriteFontDictionary(writer);
		subsetFile.Serialize(writer);
		customEncoding.Serialize(writer);
	}

	private void WriteFontDictionary(ContentWriter writer)
	{
		writer.BeginObject(this);
		writer.BeginDictionary();
		writer.WriteEntry(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
		writer.WriteEntry(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
		writer.WriteEntry(PdfNamedAction.b("", 18), string.Format(PdfNamedAction.b("", 18), FontName));
		writer.WriteIntEntry(PdfNamedAction.b("", 18), (int)firstChar);
		writer.WriteIntEntry(PdfNamedAction.b("", 18), (int)lastChar);
		// Built here, so the width list covers only characters marked before this call.
		subsetFile = new SubsetFileWriter(Context, BuildToUnicode());
		writer.WriteEntry(PdfNamedAction.b("", 18), subsetFile.GetReference());
		writer.WriteEntry(PdfNamedAction.b("", 18), customEncoding.GetReference());
		writer.WriteEntry(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
		writer.EndDictionary();
		writer.EndObject();
	}

	protected override void BuildFontName()
	{
		StringBuilder builder = new StringBuilder(GetBaseName());
		if ((Style & (FontStyle.Bold | FontStyle.Italic)) == (FontStyle.Bold | FontStyle.Italic))
			builder.Append(PdfNamedAction.b("", 4));
		else if ((Style & FontStyle.Bold) == FontStyle.Bold)
			builder.Append(PdfNamedAction.b("", 4));
		else if ((Style & FontStyle.Italic) == FontStyle.Italic)
			builder.Append(PdfNamedAction.b("", 4));
		FontName = builder.ToString();
	}

	/// <summary>
	/// Covers every character from firstChar to lastChar; unused ones get a fixed placeholder, and
	/// separators go only between entries. With 'A' and 'C' marked, 'B' gets the placeholder. If
	/// nothing was marked, firstChar is above lastChar, so only the opening and closing strings are
	/// written.
	/// </summary>
	internal override string BuildToUnicode()
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(PdfNamedAction.b("", 11));
		for (char ch = firstChar; ch <= lastChar; ch++)
		{
			if (usedChars[ch])
			{
				GlyphInfo2 glyph = FontProgram.GetGlyphTable().GetGlyph(ch);
				builder.Append(ScaleWidth(glyph.GetWidth()));
			}
			else
			{
				builder.Append(PdfNamedAction.b("", 11));
			}
			if (ch < lastChar)
				builder.Append(PdfNamedAction.b("", 11));
		}
		builder.Append(PdfNamedAction.b("", 11));
		return builder.ToString();
	}

	private string GetBaseName()
	{
		string name = FontProgram.GetPostScriptName();
		// Without a PostScript name, the family name with a substitution applied is used instead.
		if (name == null)
			name = FontProgram.GetFamilyName().Replace(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
		return name;
	}

	internal override bool IsDoubleByte
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Empty text returns true, and 256 still passes, which matches the last slot of usedChars.
	/// </summary>
	internal static bool IsSingleByteText(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] > 256)
				return false;
		}
		return true;
	}
}
