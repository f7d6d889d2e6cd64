/*
 * Reads and writes a font table and a table of embedded-font entries between binary streams and a
 * font collection, storing each section's position and length in the file information block. On
 * read, ReadFontEntries seeks the table reader to each stored position. ReadFontTable builds one
 * FontInfo per record through ReadFont, and ReadEmbeddedFonts then attaches bytes from a separate
 * data stream to those fonts, so the font table must be read first. Writing follows the same
 * order: embedded font bytes go to the data writer, and their offsets go to the table writer.
 * Strings are UTF-16 with a terminating null.
 */
using System;
using System.IO;
using System.Text;
using WelriTec.Documents;

internal class FontTableSerializer
{
	private const string DefaultFontName = "Times New Roman";

	/// <summary>
	/// UTF-16 little-endian, set in the static constructor, so every char costs two bytes.
	/// </summary>
	private static readonly Encoding TextEncoding;

	/// <summary>
	/// Ten zero bytes, written when a font has no Panose.
	/// </summary>
	private static readonly byte[] DefaultPanose;

	/// <summary>
	/// 24 zero bytes, written when a font has no signature.
	/// </summary>
	private static readonly byte[] DefaultSignature;

	private FontTableSerializer()
	{
	}

	internal static void ReadFontEntries(ConversionContext fonts, FileInformationBlock fib, BinaryReader tableReader, BinaryReader dataReader)
	{
		tableReader.BaseStream.Position = fib.oql();
		ReadFontTable(fonts, tableReader, fib.oqg());
		tableReader.BaseStream.Position = fib.osx();
		ReadEmbeddedFonts(fonts, tableReader, fib.onj(), dataReader);
	}

	private static void ReadFontTable(ConversionContext fonts, BinaryReader reader, int length)
	{
		if (length != 0)
		{
			// A nonzero length only signals presence; the stored record count drives the loop, and
			// each ReadFont call consumes one record.
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				fonts.Add(ReadFont(reader));
			}
		}
	}

	private static void ReadEmbeddedFonts(ConversionContext fonts, BinaryReader reader, int length, BinaryReader dataReader)
	{
		if (length == 0)
		{
			return;
		}
		// Skips the header: a short, the entry count, an int and a short, matching the 0, count,
		// 64, 26 that WriteEmbeddedFonts emits.
		reader.ReadInt16();
		int count = reader.ReadInt16();
		reader.ReadInt32();
		reader.ReadInt16();
		long dataLength = dataReader.BaseStream.Length;
		for (int i = 0; i < count; i++)
		{
			int offset = reader.ReadInt32();
			int fontIndex = reader.ReadInt16();
			EmbeddedFontStyle embeddedFontStyle = (EmbeddedFontStyle)(reader.ReadInt16() & 3);
			// A value of all ones gives false; WriteEmbeddedFontEntry writes -1 as uint when
			// GetIsEmbedded is false, and the entry index otherwise.
			bool isCFF = reader.ReadUInt32() != uint.MaxValue;
			// A bad entry is skipped only after all 12 of its bytes are read, so the next entry
			// stays aligned.
			if (offset < 0 || offset > dataLength - 4 || fontIndex < 0 || fontIndex >= fonts.GetCount())
			{
				continue;
			}
			dataReader.BaseStream.Position = offset;
			// The block's first int is its byte length, counted from the offset itself, because
			// the position is reset to offset before the bytes are copied.
			int count2 = dataReader.ReadInt32();
			// Example: with a data length of 1000 and an offset of 900, any length above 100 is
			// rejected.
			if (count2 < 0 || count2 > dataLength - offset)
			{
				continue;
			}
			dataReader.BaseStream.Position = offset;
			fonts[fontIndex].AddEmbeddedFont(dataReader.ReadBytes(count2), EmbeddedFontFormat.EmbeddedOpenType, embeddedFontStyle, isCFF);
		}
	}

	internal static void WriteFontEntries(ConversionContext fonts, FileInformationBlock fib, BinaryWriter tableWriter, BinaryWriter dataWriter)
	{
		fib.oql((int)tableWriter.BaseStream.Position);
		// Each section's position is stored before it is written, and its byte length after.
		fib.oqm(WriteFontTable(fonts, tableWriter));
		fib.otk((int)tableWriter.BaseStream.Position);
		fib.otl(WriteEmbeddedFonts(fonts, tableWriter, dataWriter));
	}

	private static int WriteFontTable(ConversionContext fonts, BinaryWriter writer)
	{
		int start = (int)writer.BaseStream.Position;
		writer.Write(fonts.GetCount());
		foreach (FontInfo item in fonts)
		{
			WriteFont(item, writer);
		}
		return (int)writer.BaseStream.Position - start;
	}

	private static int WriteEmbeddedFonts(ConversionContext fonts, BinaryWriter writer, BinaryWriter dataWriter)
	{
		int start = (int)writer.BaseStream.Position;
		writer.Write((short)0);
		// Counted in a separate pass, which must match what the loop below writes; both passes
		// skip null arrays and null loaders.
		writer.Write((short)CountEmbeddedFonts(fonts));
		writer.Write(64);
		writer.Write((short)26);
		// Numbers the written entries across all fonts, not per font.
		int entryIndex = 0;
		for (int i = 0; i < fonts.GetCount(); i++)
		{
			EmbeddedFontLoader[] array = fonts[i].GetEmbeddedFonts(EmbeddedFontFormat.EmbeddedOpenType);
			if (array == null)
			{
				continue;
			}
			EmbeddedFontLoader[] array2 = array;
			foreach (EmbeddedFontLoader source in array2)
			{
				if (source != null)
				{
					WriteEmbeddedFontEntry(source, i, entryIndex, writer, dataWriter);
					entryIndex++;
				}
			}
		}
		return (int)writer.BaseStream.Position - start;
	}

	private static void WriteEmbeddedFontEntry(EmbeddedFontLoader source, int fontIndex, int entryIndex, BinaryWriter writer, BinaryWriter dataWriter)
	{
		// Records where this font's bytes will start in the data stream, just before they are
		// appended.
		writer.Write((int)dataWriter.BaseStream.Position);
		writer.Write((short)fontIndex);
		writer.Write((short)source.GetOptions());
		// -1 cast to uint is uint.MaxValue, which ReadEmbeddedFonts reads back as false.
		writer.Write((uint)(source.GetIsEmbedded() ? entryIndex : (-1)));
		dataWriter.Write(source.GetFontBytes());
	}

	private static int CountEmbeddedFonts(ConversionContext fonts)
	{
		int count = 0;
		foreach (FontInfo item in fonts)
		{
			EmbeddedFontLoader[] array = item.GetEmbeddedFonts(EmbeddedFontFormat.EmbeddedOpenType);
			if (array == null)
			{
				continue;
			}
			EmbeddedFontLoader[] array2 = array;
			foreach (EmbeddedFontLoader source in array2)
			{
				if (source != null)
				{
					count++;
				}
			}
		}
		return count;
	}

	private static FontInfo ReadFont(BinaryReader reader)
	{
		FontInfo font = new FontInfo();
		int start = (int)reader.BaseStream.Position;
		// Record length, excluding this byte itself, as WriteFont stores the total minus one.
		int length = reader.ReadByte();
		int flags = reader.ReadByte();
		font.Pitch = (FontPitch)(flags & 3);
		font.IsTrueType = (flags & 4) != 0;
		font.Family = (FontFamily)((flags & 0x70) >> 4);
		font.Flags = reader.ReadInt16();
		font.Charset = reader.ReadByte();
		// Alternate-name offset, ignored on read; the text is split at the null instead.
		reader.ReadByte();
		font.Panose = new byte[10];
		reader.Read(font.Panose, 0, font.Panose.Length);
		font.Signature = new byte[24];
		reader.Read(font.Signature, 0, font.Signature.Length);
		// The fixed header is 40 bytes: 6 bytes of fields, 10 of Panose and 24 of signature.
		int headerSize = (int)reader.BaseStream.Position - start;
		string text = string.Empty;
		// A length of 59 means a 60-byte record, so 20 string bytes remain; that is ten chars
		// including one null.
		if (length > 41)
		{
			text = ReadFixedString(reader, length - headerSize + 1);
		}
		// With an alternate name, the text is the name, a null, then the alternate name, whose own
		// null ReadFixedString already cut.
		int separator = text.IndexOf('\0');
		if (separator < 0)
		{
			if (string.IsNullOrEmpty(text))
			{
				text = Spire.CompoundFile.Doc.ClipboardData.b("", 5);
			}
			font.FontName = text;
			return font;
		}
		string name = text.Substring(0, separator);
		string altName = text.Substring(separator + 1);
		if (string.IsNullOrEmpty(name))
		{
			// An empty primary name falls back to the alternate name, then to the fallback value.
			name = !string.IsNullOrEmpty(altName) ? altName : Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		}
		font.FontName = name;
		font.AltName = altName;
		return font;
	}

	internal static string ReadFixedString(BinaryReader reader, int length)
	{
		if (length == 0)
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(length);
		// Drops the final two bytes, the UTF-16 null terminator; with fewer than two bytes the
		// result is empty.
		return TextEncoding.GetString(bytes, 0, Math.Max(bytes.Length - 2, 0));
	}

	internal static int WriteUnicodeString(string text, BinaryWriter writer)
	{
		// The array is one char longer than the text, so its last two bytes stay zero and form the
		// terminator.
		byte[] array = new byte[GetUnicodeByteCount(text)];
		TextEncoding.GetBytes(text, 0, text.Length, array, 0);
		writer.Write(array);
		return array.Length;
	}

	internal static void WriteLengthPrefixedString(string text, BinaryWriter writer)
	{
		// The prefix is the byte count including the terminator; for example, "Arial" gives 12.
		writer.Write(GetUnicodeByteCount(text));
		WriteUnicodeString(text, writer);
	}

	internal static int GetUnicodeByteCount(string text)
	{
		return GetCharCountWithNull(text) * 2;
	}

	internal static int GetCharCountWithNull(string text)
	{
		return text.Length + 1;
	}

	private static void WriteFont(FontInfo font, BinaryWriter writer)
	{
		int start = (int)writer.BaseStream.Position;
		// Placeholder for the record length, overwritten once the record is complete.
		writer.Write((byte)0);
		int flags = 0;
		flags |= (int)font.Pitch;
		flags |= (font.IsTrueType ? 4 : 0);
		flags |= ((int)font.Family << 4);
		writer.Write((byte)flags);
		writer.Write((short)font.Flags);
		writer.Write((byte)font.Charset);
		// Char offset from the start of the name to the alternate name, just past the primary
		// name's null.
		int altNameOffset = string.IsNullOrEmpty(font.AltName) ? 0 : (font.FontName.Length + 1);
		writer.Write((byte)altNameOffset);
		writer.Write((font.Panose != null) ? font.Panose : DefaultPanose);
		writer.Write((font.Signature != null) ? font.Signature : DefaultSignature);
		WriteUnicodeString(font.FontName, writer);
		if (!string.IsNullOrEmpty(font.AltName))
		{
			WriteUnicodeString(font.AltName, writer);
		}
		int end = (int)writer.BaseStream.Position;
		// Excludes the length byte itself, matching how ReadFont interprets it.
		int value = end - start - 1;
		writer.BaseStream.Seek(start, SeekOrigin.Begin);
		writer.Write((byte)value);
		writer.BaseStream.Seek(end, SeekOrigin.Begin);
	}

	static FontTableSerializer()
	{
		TextEncoding = Encoding.Unicode;
		DefaultPanose = new byte[10];
		DefaultSignature = new byte[24];
	}
}
[CLSCompliant(false)]
internal abstract class ComponentBase
{
	protected ShapeAlignmentBase Owner;

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeAlignmentBase GetOwner()
	{
		return Owner;
	}

	/// <summary>
	/// The abstract Initialize runs from the base constructor, so a derived override executes
	/// before the derived constructor body.
	/// </summary>
	internal ComponentBase()
	{
		Initialize();
	}

	protected internal abstract void Initialize();
}
