/*
 * Encodes text as two-byte glyph ids for one font, recording each character code and font glyph
 * index it meets in two maps. Those maps are read later: GetFamilyName and BuildReverseMap walk
 * characterMap, and WriteTo passes glyphMap to the callback, so text must be encoded before output
 * for its mappings to appear. Emit writes the font dictionary, then the content block, then the
 * map stream.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

internal class EncodedFontWriter : FontResource
{
	internal FontWriteHandler WriteCallback;

	private PageContentBlock contentBlock;

	private StreamObjectWriter mapWriter;

	private HostContext characterMap = new HostContext();

	private HostContext glyphMap = new HostContext();

	public EncodedFontWriter(DocumentContext2 A_0, string A_1, FontStyle A_2)
		: base(A_0, A_1, A_2, true)
	{
		contentBlock = new PageContentBlock(A_0, this);
		mapWriter = new StreamObjectWriter(A_0, false);
		// Both maps receive a (0, 0) pair before any text is encoded.
		glyphMap.ᜂ(0, 0);
		characterMap.ᜂ(0, 0);
	}

	public byte[] EncodeText(string A_0)
	{
		char[] chars = A_0.ToCharArray();
		// Sized for two bytes per char, the most that can be written.
		byte[] buffer = new byte[chars.Length * 2];
		int count = 0;
		bool useGlyphIndex = FontFile != null && FontFile.ᜢ();

		for (int index = 0; index < chars.Length; index++)
		{
			uint code = 0u;
			int consumed = ActionContext.ᜀ(chars, index, out code);
			// When two chars are consumed, the second is skipped so the pair yields one glyph id.
			if (consumed == 2)
			{
				index++;
			}

			int glyphId;
			// characterMap is checked first; glyphMap is checked next, so that different codes
			// with the same font glyph index share one id.
			object mapped = characterMap.ᜈ((int)code);
			if (mapped != null)
			{
				glyphId = (int)mapped;
			}
			else
			{
				int glyphIndex = FontFile.ᜌ((int)code);
				object existing = glyphMap.ᜈ(glyphIndex);
				if (existing != null)
				{
					glyphId = (int)existing;
					characterMap.ᜂ((int)code, glyphId);
				}
				else
				{
					// Uses the font's own glyph index when useGlyphIndex is set, otherwise the
					// value returned by glyphMap.ᜆ().
					glyphId = useGlyphIndex ? glyphIndex : glyphMap.ᜆ();
					glyphMap.ᜂ(glyphIndex, glyphId);
					characterMap.ᜂ((int)code, glyphId);
				}
			}

			// Big-endian: glyph id 0x0123 is written as 0x01 then 0x23.
			buffer[count++] = (byte)((glyphId >> 8) & 255);
			buffer[count++] = (byte)(glyphId & 255);
		}

		// Only a consumed pair leaves count short; for example, three chars where the last two
		// form one code give count 4, and a 4-byte copy is returned.
		if (count >= chars.Length * 2)
		{
			return buffer;
		}
		byte[] result = new byte[count];
		Array.Copy(buffer, result, count);
		return result;
	}

	public override void WriteTo(Stream A_0)
	{
		// With no callback set, nothing is written to the stream.
		if (WriteCallback != null)
		{
			WriteCallback(FontFile, glyphMap, A_0);
		}
	}

	internal override string GetFamilyName()
	{
		StringBuilder builder = new StringBuilder();
		builder.Append("");
		for (int index = 0; index < characterMap.ᜆ(); index++)
		{
			char code = (char)characterMap.ᜅ(index);
			int glyphId = (int)characterMap.ᜁ(index);
			// The code is cast to char before the metrics lookup.
			Margins2 metrics = FontFile.ᜌ().ᜃ((int)code);
			string entry = glyphId.ToString(NumberFormatInfo.InvariantInfo) + "" + ScaleToThousandths(metrics.Right()).ToString(NumberFormatInfo.InvariantInfo) + "";
			builder.Append(entry);
		}
		builder.Append("");
		return builder.ToString();
	}

	public override void Emit(PdfWriter2 A_0)
	{
		// Order is fixed: dictionary, content block, then the map stream.
		WriteFontDictionary(A_0);
		contentBlock.Write(A_0);
		WriteToUnicodeMap(A_0);
	}

	internal override string GetEncodedName()
	{
		StringBuilder builder = new StringBuilder();
		builder.Append("");
		string source = string.Format("", jcd());
		for (int index = 0; index < source.Length; index++)
		{
			builder.Append((char)(source[index] + 17));
		}
		return builder.ToString();
	}

	private void WriteFontDictionary(PdfWriter2 A_0)
	{
		A_0.ᜀ((sprើ)this);
		A_0.ᜉ();
		A_0.ᜁ("", "");
		A_0.ᜁ("", "");
		A_0.ᜁ("", "");
		A_0.ᜁ("", string.Format("/{0} 1 Tf\n", PostScriptName));
		A_0.ᜁ("", string.Format("{0} TL\n", contentBlock.ᜑ()));
		A_0.ᜁ("", mapWriter.ᜑ());
		A_0.ᜈ();
		A_0.ᜂ();
	}

	private void WriteToUnicodeMap(PdfWriter2 A_0)
	{
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		WriteCharacterMappings();
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		mapWriter.WriteRaw("");
		((sprើ)mapWriter).ᜀ(A_0);
	}

	private void WriteCharacterMappings()
	{
		HostContext reverseMap = BuildReverseMap();
		// The entry count goes first, then one line per glyph id and code pair.
		mapWriter.WriteRaw("", reverseMap.ᜆ());
		for (int index = 0; index < reverseMap.ᜆ(); index++)
		{
			int glyphId = reverseMap.ᜅ(index);
			int code = (int)reverseMap.ᜁ(index);
			mapWriter.WriteRaw("", glyphId, code);
		}
		mapWriter.WriteRaw("");
	}

	private HostContext BuildReverseMap()
	{
		HostContext reverseMap = new HostContext();
		for (int index = 0; index < characterMap.ᜆ(); index++)
		{
			int code = characterMap.ᜅ(index);
			int glyphId = (int)characterMap.ᜁ(index);
			reverseMap.ᜁ(glyphId, code);
		}
		return reverseMap;
	}

	protected override void Initialize()
	{
		StringBuilder sb2 = new StringBuilder();
		sb2.Append(jcc);
		sb2.Append("");
		sb2.Append(FontFile.ᜨ());
		// The combined case is tested first, since either single test would also match it.
		if (IsBoldSynthesized() && IsItalicSynthesized())
		{
			sb2.Append("");
		}
		else if (IsBoldSynthesized())
		{
			sb2.Append("");
		}
		else if (IsItalicSynthesized())
		{
			sb2.Append("");
		}
		PostScriptName = sb2.ToString();
	}

	internal override bool IsSymbolic()
	{
		// Always reports symbolic, whatever the font.
		return true;
	}
}
