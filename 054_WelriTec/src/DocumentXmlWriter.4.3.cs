/*
 * Writes one font entry of a font table as XML: an element carrying the font name, then optional
 * child elements for each property that the FontInfo reports through HasKey, a marker element for
 * fonts that are not TrueType, and any OpenType embedded fonts. Byte values such as the panose,
 * charset and signature become hex text through ToHexString and ToHexStringRange, which map each
 * byte to two characters from HexDigits. Each embedded font is written into a MemoryStream, stored
 * in the media parts under a name from NextMediaFileName, and referenced from an element named
 * after its style. The shared counters entryIndex and mediaCounter advance with every embedded
 * font, so the generated names depend on call order; ResetMediaCounter restarts the media
 * numbering at 1.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using System;
using System.Globalization;
using System.IO;
using System.Text;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WriteFontTable(FontInfo A_0)
	{
		xmlWriter.WriteStartElement(ClipboardData.b(""), ClipboardData.b(""));
		xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), A_0.FontName);
		if (A_0.HasKey(1))
		{
			xmlWriter.WriteStartElement(ClipboardData.b(""), ClipboardData.b(""));
			// The alternate name is cut at the first occurrence of the separator string, and any
			// NUL characters left in it then become semicolons, so the attribute holds a
			// semicolon-separated list.
			string text = A_0.AltName;
			if (text.IndexOf(ClipboardData.b("")) >= 0)
			{
				text = text.Substring(0, text.IndexOf(ClipboardData.b("")));
			}
			text = text.Replace('\0', ';');
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), text);
			xmlWriter.WriteEndElement();
		}
		if (A_0.HasKey(2))
		{
			xmlWriter.WriteStartElement(ClipboardData.b(""), ClipboardData.b(""));
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), ToHexString(A_0.Panose));
			xmlWriter.WriteEndElement();
		}
		if (!A_0.TrueType())
		{
			xmlWriter.WriteStartElement(ClipboardData.b(""), ClipboardData.b(""));
			xmlWriter.WriteEndElement();
		}
		if (A_0.HasKey(3))
		{
			xmlWriter.WriteStartElement(ClipboardData.b(""), ClipboardData.b(""));
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), ToHexString(A_0.Charset));
			xmlWriter.WriteEndElement();
		}
		if (A_0.HasKey(4))
		{
			xmlWriter.WriteStartElement(ClipboardData.b(""), ClipboardData.b(""));
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), FontFamilyName(A_0.Family));
			xmlWriter.WriteEndElement();
		}
		if (A_0.HasKey(5))
		{
			xmlWriter.WriteStartElement(ClipboardData.b(""), ClipboardData.b(""));
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), FontPitchName(A_0.Pitch));
			xmlWriter.WriteEndElement();
		}
		if (A_0.HasKey(6))
		{
			xmlWriter.WriteStartElement(ClipboardData.b(""), ClipboardData.b(""));
			// The signature is written as six 4-byte groups at offsets 0 to 20, each with its byte
			// order reversed, so Signature must hold at least 24 bytes or the indexing throws.
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), ToHexStringRange(A_0.Signature, 0, 4, A_3: true));
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), ToHexStringRange(A_0.Signature, 4, 4, A_3: true));
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), ToHexStringRange(A_0.Signature, 8, 4, A_3: true));
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), ToHexStringRange(A_0.Signature, 12, 4, A_3: true));
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), ToHexStringRange(A_0.Signature, 16, 4, A_3: true));
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), ToHexStringRange(A_0.Signature, 20, 4, A_3: true));
			xmlWriter.WriteEndElement();
		}
		// Only OpenType embedded fonts are requested; a null result writes nothing, and the font
		// element is still closed below.
		EmbeddedFont[] embeddedFont = A_0.GetEmbeddedFonts(EmbeddedFontFormat.OpenType);
		if (embeddedFont != null)
		{
			WriteEmbeddedFonts(embeddedFont);
		}
		xmlWriter.WriteEndElement();
	}

	private string ToInvariantString(int A_0)
	{
		return A_0.ToString(CultureInfo.InvariantCulture);
	}

	private string ToHexString(int A_0)
	{
		return A_0.ToString(ClipboardData.b(""), CultureInfo.InvariantCulture);
	}

	private string ToHexString(byte[] A_0)
	{
		return ToHexStringRange(A_0, 0, A_0.Length, false);
	}

	/// <summary>
	/// Hex-encodes A_2 bytes starting at index A_1, two characters per byte. When A_3 is true the
	/// walk starts at the last byte of the range and steps backward: for A_1=4 and A_2=4 it reads
	/// indexes 7, 6, 5, 4. An index outside A_0 throws IndexOutOfRangeException.
	/// </summary>
	private string ToHexStringRange(byte[] A_0, int A_1, int A_2, bool A_3)
	{
		StringBuilder stringBuilder = new StringBuilder(A_2 * 2);
		int num;
		if (!A_3)
		{
			num = 1;
		}
		else
		{
			num = -1;
			A_1 += A_2 - 1;
		}
		for (int i = 0; i < A_2; i++)
		{
			stringBuilder.Append(ByteToHexChars(A_0[A_1]));
			A_1 += num;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// The high nibble comes first and the low nibble second, so every byte yields exactly two
	/// characters and HexDigits needs at least 16 entries.
	/// </summary>
	private char[] ByteToHexChars(byte A_0)
	{
		return new char[2]
		{
			HexDigits[(A_0 >> 4) & 0xF],
			HexDigits[A_0 & 0xF]
		};
	}

	private string FontFamilyName(FontFamily A_0)
	{
		switch (A_0)
		{
		case FontFamily.Roman:
			return ClipboardData.b("");
		case FontFamily.Swiss:
			return ClipboardData.b("");
		case FontFamily.Modern:
			return ClipboardData.b("");
		case FontFamily.Script:
			return ClipboardData.b("");
		case FontFamily.Decorative:
			return ClipboardData.b("");
		// Any value outside the five listed families, including undefined enum values, gets this
		// fallback name.
		default:
			return ClipboardData.b("");
		}
	}

	private string FontPitchName(FontPitch A_0)
	{
		switch (A_0)
		{
		case FontPitch.Fixed:
			return ClipboardData.b("");
		case FontPitch.Variable:
			return ClipboardData.b("");
		// Pitches other than Fixed and Variable get this fallback name.
		default:
			return ClipboardData.b("");
		}
	}

	private void WriteEmbeddedFonts(EmbeddedFont[] A_0)
	{
		EmbeddedFont[] array = A_0;
		foreach (EmbeddedFont embeddedFont in array)
		{
			// Null slots are skipped without consuming an entryIndex value, so the numbers stay
			// consecutive across the fonts that are written.
			if (embeddedFont != null)
			{
				string text = ClipboardData.b("") + ToInvariantString(entryIndex++) + ClipboardData.b("");
				WriteEmbeddedFont(embeddedFont, text);
			}
		}
	}

	private void WriteEmbeddedFont(EmbeddedFont A_0, string A_1)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			// The media name is taken before the font bytes are produced. The whole stream is then
			// copied into the media parts under that name, and the string returned by the writer
			// becomes an attribute of the reference element.
			string value = NextMediaFileName();
			string value2 = FontObfuscation.WriteObfuscatedFont(A_0, memoryStream);
			MediaParts().Add(value, memoryStream.ToArray());
			xmlWriter.WriteStartElement(ClipboardData.b(""), GetFontStyleName(A_0.Style()), ClipboardData.b(""));
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), ClipboardData.b(""), value);
			// The subset attribute is written only for subsetted fonts and is left out otherwise.
			if (A_0.Subsetted())
			{
				xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), ClipboardData.b(""), ClipboardData.b(""));
			}
			xmlWriter.WriteAttributeString(ClipboardData.b(""), ClipboardData.b(""), ClipboardData.b(""), value2);
			xmlWriter.WriteEndElement();
		}
	}

	private void ResetMediaCounter()
	{
		mediaCounter = 0;
	}

	private string NextMediaFileName()
	{
		// The counter is incremented before use, so the first name after ResetMediaCounter is
		// built from 1.
		int num = ++mediaCounter;
		return string.Format(ClipboardData.b(""), num);
	}
}
