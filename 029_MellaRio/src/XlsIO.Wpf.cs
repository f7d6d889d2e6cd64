/*
 * Writes a workbook's entry table into an in-memory stream and stores it in the package, and
 * attaches a BinaryReader to an input stream for reading. The BiffRecord subclasses each fill a
 * byte array at fixed offsets from their inputs, with values from BitConverter and bit flags OR-ed
 * into a flags word. The remaining classes hold path, toggle and document-property values.
 */
using System;
using System.Collections;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetStreamWriter
{
	private Workbook2 workbook;
	private MemoryStream stream;
	private SpreadsheetPackageWriter packageWriter;

	/// <summary>
	/// The stream is created once per instance; WriteFile closes it and sets it to null, so
	/// WriteFile can run at most once per writer.
	/// </summary>
	internal SheetStreamWriter(SpreadsheetPackageWriter packageWriter, Workbook2 workbook)
	{
		this.packageWriter = packageWriter;
		this.workbook = workbook;
		stream = new MemoryStream();
	}

	internal void WriteFile(string name, ArchiveWriter writer)
	{
		// The records must be written first, because WriteStreamEntry is given the stream that
		// WriteRecords fills.
		WriteRecords();
		SpreadsheetPackageWriter.WriteStreamEntry(name, stream, writer);
		stream.Close();
		stream = null;
	}

	internal void WriteRecords()
	{
		RecordKey key;
		EntryTable2 entries = workbook.Sheets().rdt;
		PairWriter pairWriter = new PairWriter();
		// A header pair of the total reference count and zero goes ahead of every entry.
		pairWriter.WritePair(entries.TotalRefCount, 0);
		pairWriter.WriteTo(stream);
		StringPacket packet = new StringPacket();
		int count = entries.Count;
		int i = 0;
		while (i < count)
		{
			key = entries.slots[i];
			// A record slot is written as its table payload and any other slot as just its name;
			// one packet object is reused and flushed to the stream after each slot.
			if (key.IsRecord())
			{
				packet.WriteTable((PayloadResource)(object)key, workbook);
			}
			else
			{
				packet.WriteString(key.Name);
			}
			packet.WriteTo(stream);
			i++;
		}

		// A record with id 160 and no data follows the last entry.
		BiffRecord record = new BiffRecord(160);
		record.WriteTo(stream);
	}
}

internal partial class BinaryStreamReader
{
	private Workbook2 workbook;

	private BinaryReader reader;

	private WorkbookPackageReader packageReader;

	internal BinaryStreamReader(WorkbookPackageReader packageReader)
	{
		this.packageReader = packageReader;
		workbook = packageReader.Workbook;
	}

	/// <summary>
	/// Must be called before anything reads through reader; calling it again replaces the reader.
	/// </summary>
	internal void Attach(Stream input)
	{
		reader = new BinaryReader(input);
	}
}

internal partial class WindowOptionsRecord : BiffRecord
{
	internal WindowOptionsRecord(WorkbookContext context)
	{
		recordId = 534;
		data = new byte[6];
		// Only the low two bytes of the hash are kept; byte 4 gets bit value 1 for structure
		// protection and 2 for window protection, and bytes 2, 3 and 5 stay zero.
		Array.Copy(BitConverter.GetBytes(context.PasswordHash()), 0, data, 0, 2);
		if (context.ProtectsStructure())
		{
			data[4] = (byte)(data[4] | 1u);
		}
		if (context.ProtectsWindows())
		{
			data[4] = (byte)(data[4] | 2u);
		}
	}
}

internal class AxisFormatRecord : BiffRecord
{
	internal AxisFormatRecord(PageSetup2 setup)
	{
		recordId = 478;
		data = new byte[38];
		ushort num = 0;
		// Without printer settings, flag 4 is set and bytes 0 to 19 stay zero.
		if (setup.HasPrinterSettings)
		{
			if (setup.Orientation() == FlagKind.Portrait)
			{
				num |= 2;
			}
			Array.Copy(BitConverter.GetBytes(setup.PaperSizeValue), 0, data, 0, 4);
			Array.Copy(BitConverter.GetBytes(setup.Zoom()), 0, data, 4, 4);
			Array.Copy(BitConverter.GetBytes(setup.HorizontalResolution), 0, data, 8, 4);
			Array.Copy(BitConverter.GetBytes(setup.VerticalResolution), 0, data, 12, 4);
			Array.Copy(BitConverter.GetBytes(setup.Copies), 0, data, 16, 4);
		}
		else
		{
			num |= 4;
		}
		// Comment printing adds flag 32, and const_2 also adds 256.
		if (setup.PrintComments != Alignment5.const_1)
		{
			num |= 32;
			if (setup.PrintComments == Alignment5.const_2)
			{
				num |= 256;
			}
		}
		if (setup.Draft())
		{
			num |= 16;
		}
		// The first page number is stored at offset 20 only when numbering is not automatic,
		// marked by flag 128.
		if (!setup.AutoFirstPageNumber)
		{
			Array.Copy(BitConverter.GetBytes(setup.FirstPageNumber()), 0, data, 20, 4);
			num |= 128;
		}
		Array.Copy(BitConverter.GetBytes(setup.FitToPagesWide), 0, data, 24, 4);
		Array.Copy(BitConverter.GetBytes(setup.FitToPagesTall), 0, data, 28, 4);
		if (setup.Order == PrintOrder.OverThenDown)
		{
			num |= 1;
		}
		if (setup.BlackAndWhite())
		{
			num |= 8;
		}
		// Error printing uses flag values 256, 512 or 768, and const_2 adds none; for example
		// OverThenDown, black and white, and const_1 give 1 | 8 | 512 = 521.
		switch (setup.PrintErrors)
		{
		case HAlign.const_0:
			num |= 256;
			break;
		case HAlign.const_1:
			num |= 512;
			break;
		case HAlign.const_2:
			break;
		case HAlign.const_3:
			num |= 768;
			break;
		}
		Array.Copy(BitConverter.GetBytes(num), 0, data, 32, 2);
		// The last four bytes are always 0xFF.
		byte[] value = new byte[4] { 255, 255, 255, 255 };
		Array.Copy(value, 0, data, 34, 4);
	}
}

internal class UnicodeStringRecord2 : BiffRecord
{
	internal UnicodeStringRecord2(string text)
	{
		recordId = 551;
		// The buffer is 4 bytes plus two per character, so "abc" gives 10 bytes.
		data = new byte[4 + text.Length * 2];
		int offset = 0;
		BinaryCodec.WriteString(data, ref offset, text);
	}
}

internal partial class SharedFormulaRecord : BiffRecord
{
	internal SharedFormulaRecord()
	{
		// data stays unset until WriteFormulaData fills it.
		recordId = 43;
	}

	internal void WriteFormulaData(FontInfo2 font, Workbook2 workbook)
	{
		// The name starts at offset 21, so "Arial" gives 25 + 10 = 35 bytes; bytes 7 and 11 are
		// never written and stay zero.
		int num = 25 + font.FontName().Length * 2;
		data = new byte[num];
		Array.Copy(BitConverter.GetBytes((ushort)font.HeightTwips), 0, data, 0, 2);
		// Italic sets bit value 2 and strikeout bit value 8 in the second ushort.
		int num2 = 0;
		if (font.IsItalic())
		{
			num2 |= 2;
		}
		if (font.IsStrikeout())
		{
			num2 |= 8;
		}
		Array.Copy(BitConverter.GetBytes((ushort)num2), 0, data, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)font.Weight), 0, data, 4, 2);
		data[6] = font.ScriptDirection;
		data[8] = (byte)ContentTypeCatalog.ReferenceTypeToCode(font.UnderlineKind());
		data[9] = font.FontFamily;
		data[10] = font.CharSet;
		WriteCellValue(data, 12, font.formatData, 64, workbook);
		data[20] = ContentTypeCatalog.ParseCompressionCode(font.StyleName);
		int offset = 21;
		BinaryCodec.WriteString(data, ref offset, font.FontName());
	}
}

internal class PlaceholderRecord4 : BiffRecord
{
	internal PlaceholderRecord4()
	{
		recordId = 128;
		// The first 16 bytes stay zero, and the four strings are written one after another from
		// offset 16, with num moving forward after each call.
		data = new byte[48];
		int num = 16;
		int invariantDefaultSize = 15;
		BinaryCodec.WriteString(data, ref num, RecordTableEnumerator.b("", invariantDefaultSize));
		BinaryCodec.WriteString(data, ref num, RecordTableEnumerator.b("", invariantDefaultSize));
		BinaryCodec.WriteString(data, ref num, RecordTableEnumerator.b("", invariantDefaultSize));
		BinaryCodec.WriteString(data, ref num, RecordTableEnumerator.b("", invariantDefaultSize));
	}
}

internal class SwitchRecord : BiffRecord
{
	internal SwitchRecord(int value, bool enabled)
	{
		recordId = 363;
		// Four bytes of value, then 1 or 0 for enabled.
		data = new byte[5];
		Array.Copy(BitConverter.GetBytes(value), 0, data, 0, 4);
		data[4] = (byte)(enabled ? 1u : 0u);
	}
}

internal class BorderFormatRecord : BiffRecord
{
	internal BorderFormatRecord()
	{
		recordId = 60;
	}

	internal void WriteCellFormat(AttributeValue attribute, int index, int offset, Hashtable table)
	{
		data = new byte[18];
		Array.Copy(BitConverter.GetBytes(attribute.GetCode()), 0, data, 0, 4);
		Array.Copy(BitConverter.GetBytes(index), 0, data, 4, 4);
		int value = 0;
		// Amounts of 1 or more are scaled by 256 before offset is added; smaller ones are scaled
		// by 256 + offset; the +0.5 rounds half up. For example, amount 2 with offset 10 gives
		// 522, and 0.5 with offset 10 gives 133.
		if (attribute.GetAmount() >= 1.0)
		{
			value = (int)((double)attribute.GetAmount() * 256.0 + offset + 0.5);
		}
		else
		{
			value = (int)((double)attribute.GetAmount() * (256.0 + offset) + 0.5);
		}
		Array.Copy(BitConverter.GetBytes(value), 0, data, 8, 4);
		// A handle of -1 falls back to key 15; if the key is not in the table, unboxing the null
		// lookup result throws.
		int num = (attribute.GetHandle() != -1) ? attribute.GetHandle() : 15;
		int value2 = (int)table[num];
		Array.Copy(BitConverter.GetBytes(value2), 0, data, 12, 4);
		ushort num2 = 0;
		if (attribute.GetFlagNibble() > 0)
		{
			// The flag nibble is shifted into bits 8 and up.
			num2 = (ushort)(num2 | (attribute.GetFlagNibble() << 8));
		}
		if (attribute.IsEnabled())
		{
			num2 = (ushort)(num2 | 1u);
		}
		if (attribute.IsLocked())
		{
			num2 = (ushort)(num2 | 0x1000u);
		}
		// Bit value 2 is always set.
		num2 = (ushort)(num2 | 2u);
		Array.Copy(BitConverter.GetBytes(num2), 0, data, 16, 2);
	}
}

internal class NumericEntry
{
	internal string Caption;

	internal double MinValue;

	internal double MaxValue;

	internal string Format;

	internal string Symbol;

	/// <summary>
	/// Only Caption and Symbol get initial text; the numbers start at zero and Format at null.
	/// </summary>
	public NumericEntry()
	{
		int invariantDefaultSize = 17;
		Caption = RecordTableEnumerator.b("", invariantDefaultSize);
		Symbol = RecordTableEnumerator.b("", invariantDefaultSize);
	}
}

internal class FilePathInfo
{
	internal string FullName;

	internal string Drive;

	internal string Share;

	internal string Path;

	internal string Scheme;

	internal FilePathInfo()
	{
		Drive = null;
		Share = null;
		Path = null;
		Scheme = null;
	}

	internal FilePathInfo(string drive, string share, string path, string scheme)
	{
		int invariantDefaultSize = 1;
		Drive = drive;
		Share = share;
		// The prefix is added only for this scheme and a path longer than three characters that
		// starts with a letter, a colon and a slash or backslash; "C:\x" qualifies and "C:\" does
		// not.
		if (scheme != null && scheme.Equals(RecordTableEnumerator.b("", invariantDefaultSize)) && path != null && path.Length > 3 && path[1] == ':' && (path[2] == '/' || path[2] == '\\') && ((path[0] >= 'a' && path[0] <= 'z') || (path[0] >= 'A' && path[0] <= 'Z')))
		{
			path = RecordTableEnumerator.b("", invariantDefaultSize) + path;
		}
		Path = path;
		Scheme = scheme;
	}
}

internal class ToggleState2
{
	internal bool Enabled;

	internal bool Locked;

	internal ToggleState2()
	{
		Enabled = true;
		Locked = false;
	}

	/// <summary>
	/// other must not be null.
	/// </summary>
	internal bool IsSameAs(ToggleState2 other)
	{
		if (Enabled != other.Enabled)
		{
			return false;
		}
		return Locked == other.Locked;
	}

	internal void Write(CellFormat7 format)
	{
		// Enabled is stored through IsItalic and Locked through IsLocked, and Read maps them back
		// the same way.
		format.IsItalic(Enabled);
		format.IsLocked(Locked);
	}

	internal static ToggleState2 Read(CellFormat7 format)
	{
		// Returns null when neither the format nor its SheetEntry has a pattern; otherwise the
		// values are read from the format itself, even when only the parent has the pattern.
		if (!format.HasPattern())
		{
			CellFormat7 parent = format.SheetEntry();
			if (parent == null || !parent.HasPattern())
			{
				return null;
			}
		}
		ToggleState2 state = new ToggleState2();
		state.Enabled = format.IsItalic();
		state.Locked = format.IsLocked();
		return state;
	}
}

/// <summary>
/// A plain holder of workbook metadata; every field starts as null.
/// </summary>
internal class DocumentProperties
{
	internal string Title;

	internal string Subject;

	internal string Author;

	internal string Keywords;

	internal string Comments;

	internal string Template;

	internal string LastAuthor;

	internal string RevisionNumber;

	internal string AppName;

	internal string CreatedTime;

	internal string ModifiedTime;

	internal string Category;

	internal string Manager;

	internal string Company;

	internal TextBlock CustomProperties;

	internal string Version;
}
