/*
 * Encodes strings as two-byte codes for an embedded TrueType font and writes the PDF objects that
 * describe it. EncodeText gives each newly seen glyph a code and records it in two maps, one keyed
 * by Unicode value and one keyed by glyph index, and later calls reuse those codes. WriteContent
 * then emits the font dictionary, the descriptor and a cmap stream built from the same maps, and
 * WriteTo passes the glyph map to the font file writer, so text should be encoded before either of
 * them runs.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal partial class EmbeddedTrueTypeFont : FontBase2
{
	/// <summary>
	/// Keyed by Unicode value, with the code assigned to that value as its entry.
	/// </summary>
	private CharacterSet m_cidToGidMap;
	/// <summary>
	/// Keyed by glyph index, with the assigned code as its entry; its count drives sequential
	/// numbering and it is handed to FontFileWriter.
	/// </summary>
	private CharacterSet m_GidToCidMap;
	private NavigationActionWriter m_fontDescriptor;
	/// <summary>
	/// Its reference goes into the font dictionary before WriteToUnicodeCMap fills in and
	/// serializes its content.
	/// </summary>
	private ContentStreamWriter2 m_cmapStream;

	public EmbeddedTrueTypeFont(PdfWriterContext document, string baseFont, FontStyle fontStyle)
		: base(document, baseFont, fontStyle, true)
	{
		this.m_cidToGidMap = new CharacterSet();
		this.m_GidToCidMap = new CharacterSet();
		this.m_fontDescriptor = new NavigationActionWriter(document, this);
		this.m_cmapStream = new ContentStreamWriter2(document, false);
		// Both maps start with 0 mapped to 0, so code 0 stays bound to glyph 0 and sequentially
		// assigned codes come after it.
		this.m_GidToCidMap.Add(0, 0);
		this.m_cidToGidMap.Add(0, 0);
	}

	/// <summary>
	/// Returns two bytes per code, high byte first; for example, code 300 becomes 0x01, 0x2C. Codes
	/// are reused per Unicode value and per glyph, so two characters that resolve to the same glyph
	/// share one code.
	/// </summary>
	public byte[] EncodeText(string text)
	{
		char[] chars = text.ToCharArray();
		byte[] result = new byte[chars.Length * 2];
		int index = 0;
		bool useGlyphIds = false;
		// When the font program reports that codes serve as glyph ids, a new glyph's code is its
		// glyph index rather than the next sequential number.
		if (FontProgram != null && FontProgram.UseCodesAsGlyphIds())
			useGlyphIds = true;
		for (int charPos = 0; charPos < chars.Length; charPos++)
		{
			uint unicodeValue = 0;
			int status = GlyphCodec.ReadCodePoint(chars, charPos, out unicodeValue);
			// A status of 2 means two chars formed one code point, so the second char is skipped
			// and fewer bytes are written than the buffer holds.
			if (status == 2)
				charPos++;
			int cid;
			object cached = m_cidToGidMap.Get((int)unicodeValue);
			if (cached != null)
			{
				cid = (int)cached;
			}
			else
			{
				int gid = FontProgram.GetGlyphIndex((int)unicodeValue);
				object known = m_GidToCidMap.Get(gid);
				if (known != null)
				{
					cid = (int)known;
					m_cidToGidMap.Add((int)unicodeValue, cid);
				}
				else
				{
					// Sequential codes use the map's current count; with only the seeded 0 entry
					// present, the first new glyph gets code 1.
					cid = useGlyphIds ? gid : m_GidToCidMap.GetCount();
					m_GidToCidMap.Add(gid, cid);
					m_cidToGidMap.Add((int)unicodeValue, cid);
				}
			}
			result[index++] = (byte)((cid >> 8) & 0xff);
			result[index++] = (byte)(cid & 0xff);
		}
		// Trims the buffer when two-char sequences were consumed; for example, three chars holding
		// one such pair give a six-byte buffer but only four written bytes.
		if (index >= chars.Length * 2)
			return result;
		byte[] buff = new byte[index];
		Array.Copy(result, buff, index);
		return buff;
	}

	public override void WriteTo(Stream stream)
	{
		// Does nothing without a writer; otherwise the writer receives the glyph-to-code map that
		// EncodeText filled.
		if (FontFileWriter != null)
			FontFileWriter.Invoke(FontProgram, m_GidToCidMap, stream);
	}

	/// <summary>
	/// Builds a list of code and scaled-width pairs, one per Unicode entry, including the seeded 0
	/// entry; numbers use invariant formatting so the output does not depend on the current
	/// culture.
	/// </summary>
	internal override string BuildToUnicode()
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(PdfNamedAction.b("", 1));
		for (int i = 0; i < m_cidToGidMap.GetCount(); i++)
		{
			char unicode = (char)m_cidToGidMap.GetKeyAt(i);
			int cid = (int)m_cidToGidMap.GetValueAt(i);
			GlyphInfo2 glyph = FontProgram.GetGlyphTable().GetGlyph(unicode);
			string entry = string.Concat(
				cid.ToString(NumberFormatInfo.InvariantInfo),
				PdfNamedAction.b("", 1),
				ScaleWidth(glyph.GetWidth()).ToString(NumberFormatInfo.InvariantInfo),
				PdfNamedAction.b("", 1));
			builder.Append(entry);
		}
		builder.Append(PdfNamedAction.b("", 1));
		return builder.ToString();
	}

	public override void WriteContent(ContentWriter writer)
	{
		// The dictionary is written first; it needs only references to the descriptor and the cmap
		// stream, whose objects follow.
		WriteFontDictionary(writer);
		m_fontDescriptor.Serialize(writer);
		WriteToUnicodeCMap(writer);
	}

	internal override string GetSubsetName()
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(PdfNamedAction.b("", 13));
		// Each character of the formatted object number is shifted up by 17, which turns a digit
		// '0' to '9' into 'A' to 'J'; for example, digits 1 and 2 become B and C.
		string digits = string.Format(PdfNamedAction.b("", 13), GetObjectNumber());
		for (int i = 0; i < digits.Length; i++)
			builder.Append((char)(digits[i] + 17));
		return builder.ToString();
	}

	private void WriteFontDictionary(ContentWriter writer)
	{
		writer.BeginObject(this);
		writer.BeginDictionary();
		writer.WriteEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
		writer.WriteEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
		writer.WriteEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
		// The font name and the descriptor reference are inserted through format strings, while
		// the cmap reference is written as returned.
		writer.WriteEntry(PdfNamedAction.b("", 9), string.Format(PdfNamedAction.b("", 9), FontName));
		writer.WriteEntry(PdfNamedAction.b("", 9), string.Format(PdfNamedAction.b("", 9), m_fontDescriptor.GetReference()));
		writer.WriteEntry(PdfNamedAction.b("", 9), m_cmapStream.GetReference());
		writer.EndDictionary();
		writer.EndObject();
	}

	private void WriteToUnicodeCMap(ContentWriter writer)
	{
		// Fixed header commands come before WriteCharRanges and fixed trailer commands after it,
		// and only then is the stream serialized, so the ranges always sit between them.
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		WriteCharRanges();
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 19));
		m_cmapStream.Serialize(writer);
	}

	private void WriteCharRanges()
	{
		// Writes the entry count first, then one command per code and Unicode pair, then a closing
		// command.
		CharacterSet cidToUnicode = BuildCidToUnicodeMap();
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 5), cidToUnicode.GetCount());
		for (int i = 0; i < cidToUnicode.GetCount(); i++)
		{
			int cid = cidToUnicode.GetKeyAt(i);
			int unicode = (int)cidToUnicode.GetValueAt(i);
			m_cmapStream.WriteCommand(PdfNamedAction.b("", 5), cid, unicode);
		}
		m_cmapStream.WriteCommand(PdfNamedAction.b("", 5));
	}

	/// <summary>
	/// Inverts the Unicode-to-code map into one keyed by code, which is the order the cmap entries
	/// are written in.
	/// </summary>
	private CharacterSet BuildCidToUnicodeMap()
	{
		CharacterSet map = new CharacterSet();
		for (int i = 0; i < m_cidToGidMap.GetCount(); i++)
		{
			int unicode = m_cidToGidMap.GetKeyAt(i);
			int cid = (int)m_cidToGidMap.GetValueAt(i);
			map.SetValue(cid, unicode);
		}
		return map;
	}

	protected override void BuildFontName()
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(NamePrefix);
		builder.Append(PdfNamedAction.b("", 14));
		builder.Append(FontProgram.GetPostScriptName());
		// The bold-and-italic case is tested first; otherwise the bold branch would match it too
		// and the italic part would be dropped.
		if (IsBold() && IsItalic())
			builder.Append(PdfNamedAction.b("", 14));
		else if (IsBold())
			builder.Append(PdfNamedAction.b("", 14));
		else if (IsItalic())
			builder.Append(PdfNamedAction.b("", 14));
		FontName = builder.ToString();
	}

	/// <summary>
	/// True because EncodeText emits two bytes for every code.
	/// </summary>
	internal override bool IsDoubleByte
	{
		get
		{
			return true;
		}
	}
}
