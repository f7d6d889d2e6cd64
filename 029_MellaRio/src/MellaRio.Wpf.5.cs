/*
 * Turns cell text into a number or date value, and rewrites decimal and list separators between
 * the workbook's locale symbols and the invariant '.' and ','. It also builds binary records on
 * PacketBase: a formatting-property record, a 10-byte layout record and a list of cell ranges.
 * Each record class sets its tag in the constructor, then a build step sets Size and fills data.
 * In FilterRecord, ComputeSize and WriteItems switch on the same keys and must agree on every
 * entry's length, because the buffer is allocated from the first before the second fills it.
 */
using System;
using System.IO;
using System.Drawing;
using System.Data;
using System.Collections;
using System.Text;
using System.Windows.Forms;

internal partial class RecordParser3
{
	/// <summary>
	/// A number parse wins; if it fails, a date parse is tried, and the date is kept only when its
	/// serial value, computed with the context's IsEnabled flag, is not negative.
	/// </summary>
	public static Annotation LookupValue(string text, FormatContext context)
	{
		NumberParser parser = context.Rule();
		if (parser.ParseValue(text) != null)
		{
			return parser.GetValueBuffer();
		}
		FormatRuleSet ruleSet = context.RuleSet();
		object date = ruleSet.Parse(text);
		if (date == null)
		{
			return null;
		}
		if (!(FormatDetector.ToSerialDate((DateTime)date, context.IsEnabled()) < 0.0))
		{
			return ruleSet.GetResult();
		}
		return null;
	}

	/// <summary>
	/// Same logic as LookupValue, but the parsers come from options.Settings() and the serial-date
	/// flag comes from options.IsReadOnly().
	/// </summary>
	public static Annotation ResolveEntry(string text, WorkbookOptions2 options)
	{
		NumberParser parser = options.Settings().Rule();
		if (parser.ParseValue(text) != null)
		{
			return parser.GetValueBuffer();
		}
		FormatRuleSet ruleSet = options.Settings().RuleSet();
		object date = ruleSet.Parse(text);
		if (date == null)
		{
			return null;
		}
		if (!(FormatDetector.ToSerialDate((DateTime)date, options.IsReadOnly()) < 0.0))
		{
			return ruleSet.GetResult();
		}
		return null;
	}

	public static StyledText CreateQuery(object value, string name, WorkbookOptions2 options)
	{
		return options.Settings().ResolveByName(name, value, false);
	}

	public static StyledText CreateQueryById(object value, int index, WorkbookOptions2 options)
	{
		return options.Settings().ResolveByIndex(index, value);
	}

	/// <summary>
	/// Converts locale separators to invariant ones, with the decimal separator checked first; for
	/// example, with ',' as decimal and ';' as list separator, "1,5;2" becomes "1.5,2". Any other
	/// character hands the scan to SkipQuotedSegment, whose returned index must move forward or the
	/// loop never ends.
	/// </summary>
	internal static string NormalizeSeparators(string text, WorkbookOptions2 options)
	{
		if (options.Settings().Symbols().IsInvariant())
		{
			return text;
		}
		char decimalSeparator = options.Settings().Symbols().DecimalSeparator();
		char listSeparator = options.Settings().Symbols().ListSeparator();
		char[] array = text.ToCharArray();
		int num = 0;
		bool flag = false;
		while (num < array.Length)
		{
			if (array[num] == decimalSeparator)
			{
				array[num] = '.';
				flag = true;
				num++;
			}
			else if (array[num] == listSeparator)
			{
				array[num] = ',';
				flag = true;
				num++;
			}
			else
			{
				num = ValueWriterBase.SkipQuotedSegment(array, num, array.Length);
			}
		}
		// When nothing was replaced, the input string itself is returned and no new string is
		// allocated.
		if (!flag)
		{
			return text;
		}
		return new string(array);
	}

	internal static bool UsesCustomSeparators(WorkbookOptions2 options)
	{
		return options.Settings().Symbols().IsInvariant();
	}

	/// <summary>
	/// Reverse mapping: '.' becomes the decimal separator and ';' becomes the list separator, so
	/// with ',' and ';' the text "1.5;2" becomes "1,5;2".
	/// </summary>
	internal static string NormalizeSemicolons(string text, WorkbookOptions2 options)
	{
		if (options.Settings().Symbols().IsInvariant())
		{
			return text;
		}
		char decimalSeparator = options.Settings().Symbols().DecimalSeparator();
		char listSeparator = options.Settings().Symbols().ListSeparator();
		char[] array = text.ToCharArray();
		int num = 0;
		bool flag = false;
		while (num < array.Length)
		{
			if (array[num] == '.')
			{
				array[num] = decimalSeparator;
				flag = true;
				num++;
			}
			else if (array[num] == ';')
			{
				array[num] = listSeparator;
				flag = true;
				num++;
			}
			else
			{
				num = ValueWriterBase.SkipQuotedSegment(array, num, array.Length);
			}
		}
		if (!flag)
		{
			return text;
		}
		return new string(array);
	}
}
internal class FilterRecord : PacketBase
{
	internal FilterRecord()
	{
		Tag(2173);
	}

	/// <summary>
	/// Lays out a 20-byte header followed by the entries; the format index goes at byte 14, the
	/// entry count (cut to 16 bits) at byte 18, and entries start at byte 20.
	/// </summary>
	internal void BuildPacket(int formatIndex, EntryCollection5 items)
	{
		Size(20);
		Size((short)(Size() + (short)ComputeSize(items)));
		data = new byte[Size()];
		data[0] = 125;
		data[1] = 8;
		Array.Copy(BitConverter.GetBytes((ushort)formatIndex), 0, data, 14, 2);
		Array.Copy(BitConverter.GetBytes((ushort)(uint)items.Count), 0, data, 18, 2);
		WriteItems(items, data, 20);
	}

	/// <summary>
	/// Entry lengths match how far WriteItems advances: 20 per color, 52 plus 22 per stop for a
	/// gradient (two stops give 96), 5 for font scheme, 6 for indent. Any other key adds nothing
	/// here.
	/// </summary>
	internal static int ComputeSize(EntryCollection5 items)
	{
		int num = 0;
		for (int i = 0; i < items.Count; i++)
		{
			switch (items[i].Key)
			{
			case ChartType3.ForegroundColor:
			case ChartType3.BackgroundColor:
			case ChartType3.TopBorderColor:
			case ChartType3.BottomBorderColor:
			case ChartType3.LeftBorderColor:
			case ChartType3.RightBorderColor:
			case ChartType3.DiagonalBorderColor:
			case ChartType3.TextColor:
				num += 20;
				break;
			case ChartType3.Gradient:
				num += (short)(52 + 22 * ((GradientFill)items[i].Value).Stops().Count);
				break;
			case ChartType3.FontScheme:
				num += 5;
				break;
			case ChartType3.Indent:
				num += 6;
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// Every entry starts with its key byte at offset and, for fixed-size kinds, its length at
	/// offset+2; the returned value is the offset just past the last entry. An entry with an
	/// unlisted key gets its key byte written but does not move the offset, so the next entry
	/// overwrites it.
	/// </summary>
	internal static int WriteItems(EntryCollection5 items, byte[] buffer, int offset)
	{
		for (int i = 0; i < items.Count; i++)
		{
			Entry entry = items[i];
			buffer[offset] = (byte)entry.Key;
			switch (entry.Key)
			{
			case ChartType3.ForegroundColor:
			case ChartType3.BackgroundColor:
			case ChartType3.TopBorderColor:
			case ChartType3.BottomBorderColor:
			case ChartType3.LeftBorderColor:
			case ChartType3.RightBorderColor:
			case ChartType3.DiagonalBorderColor:
			case ChartType3.TextColor:
			{
				buffer[offset + 2] = 20;
				ColorValue2 color = (ColorValue2)entry.Value;
				// The byte at offset+4 holds the color kind: 0 for none or automatic, 1 indexed, 2
				// RGB, 3 theme; the value goes at offset+8.
				switch (color.Kind())
				{
				case FormulaErrorKind.None:
				case FormulaErrorKind.Automatic:
					buffer[offset + 4] = 0;
					break;
				case FormulaErrorKind.Rgb:
				{
					buffer[offset + 4] = 2;
					// RGB is stored high byte first, then 0xFF, so 0x112233 becomes bytes 11 22 33
					// FF.
					int rgb = color.Rgb();
					buffer[offset + 8] = (byte)(rgb >> 16 & 0xFF);
					buffer[offset + 9] = (byte)(rgb >> 8 & 0xFF);
					buffer[offset + 10] = (byte)(rgb & 0xFF);
					buffer[offset + 11] = byte.MaxValue;
					break;
				}
				case FormulaErrorKind.Indexed:
					buffer[offset + 4] = 1;
					Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset + 8, 4);
					break;
				case FormulaErrorKind.Theme:
					buffer[offset + 4] = 3;
					// Tint is scaled to a 16-bit integer at offset+6; a tint of -0.5 gives -16383,
					// because the cast drops the fraction.
					Array.Copy(BitConverter.GetBytes((short)(color.Tint() * 32767.0)), 0, buffer, offset + 6, 2);
					Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset + 8, 4);
					break;
				}
				offset += 20;
				break;
			}
			case ChartType3.Gradient:
				offset = WriteGradient(buffer, offset, (GradientFill)entry.Value);
				break;
			case ChartType3.FontScheme:
				buffer[offset + 2] = 5;
				buffer[offset + 4] = (byte)entry.Value;
				offset += 5;
				break;
			case ChartType3.Indent:
				buffer[offset + 2] = 6;
				Array.Copy(BitConverter.GetBytes((short)entry.Value), 0, buffer, offset + 4, 2);
				offset += 6;
				break;
			}
		}
		return offset;
	}

	/// <summary>
	/// Writes its own 4-byte header, including the 52+22n length, then a 12-byte type block, four
	/// doubles, the stop count and 22 bytes per stop, returning the offset after the last stop.
	/// </summary>
	private static int WriteGradient(byte[] buffer, int offset, GradientFill fill)
	{
		buffer[offset] = 6;
		Array.Copy(BitConverter.GetBytes((ushort)(52 + 22 * fill.Stops().Count)), 0, buffer, offset + 2, 2);
		offset += 4;
		// Linear fills write type 0 and the angle; their four rectangle doubles stay zero when
		// Gradient() is null. Path fills write type 1, take the rectangle from GetGradientBrush()
		// and leave the angle bytes zero.
		if (fill.Placement() != SizeMode.Path)
		{
			buffer[offset] = 0;
			double angle = fill.Angle();
			Array.Copy(BitConverter.GetBytes(angle), 0, buffer, offset + 4, 8);
			offset += 12;
			if (fill.Gradient() != null)
			{
				// Rectangle fields are divided by 100000, so a Row of 50000 is stored as 0.5; the
				// order is Row, ColumnSpan, Column, RowSpan.
				Array.Copy(BitConverter.GetBytes(fill.Gradient().Row / 100000.0), 0, buffer, offset, 8);
				Array.Copy(BitConverter.GetBytes(fill.Gradient().ColumnSpan / 100000.0), 0, buffer, offset + 8, 8);
				Array.Copy(BitConverter.GetBytes(fill.Gradient().Column / 100000.0), 0, buffer, offset + 16, 8);
				Array.Copy(BitConverter.GetBytes(fill.Gradient().RowSpan / 100000.0), 0, buffer, offset + 24, 8);
			}
		}
		else
		{
			buffer[offset] = 1;
			offset += 12;
			Array.Copy(BitConverter.GetBytes(fill.GetGradientBrush().Row / 100000.0), 0, buffer, offset, 8);
			Array.Copy(BitConverter.GetBytes(fill.GetGradientBrush().ColumnSpan / 100000.0), 0, buffer, offset + 8, 8);
			Array.Copy(BitConverter.GetBytes(fill.GetGradientBrush().Column / 100000.0), 0, buffer, offset + 16, 8);
			Array.Copy(BitConverter.GetBytes(fill.GetGradientBrush().RowSpan / 100000.0), 0, buffer, offset + 24, 8);
		}
		offset += 32;
		Array.Copy(BitConverter.GetBytes(fill.Stops().Count), 0, buffer, offset, 4);
		offset += 4;
		for (int i = 0; i < fill.Stops().Count; i++)
		{
			ColorTint stop = fill.Stops().GetAt(i);
			int rgb = stop.Styles.Rgb();
			switch (stop.Styles.Kind())
			{
			case FormulaErrorKind.None:
			case FormulaErrorKind.Automatic:
				buffer[offset] = 0;
				break;
			case FormulaErrorKind.Rgb:
			{
				// Unlike entry colors, a stop's RGB has its outer bytes swapped before a
				// little-endian write, so 0x112233 becomes 0x332211 and is stored as 11 22 33 00
				// on a little-endian machine.
				int low = rgb & 0xFF;
				int middle = (rgb & 0xFF00) >> 8;
				int high = (rgb & 0xFF0000) >> 16;
				rgb = (low << 16) + (middle << 8) + high;
				buffer[offset] = 2;
				break;
			}
			case FormulaErrorKind.Indexed:
				buffer[offset] = 1;
				break;
			case FormulaErrorKind.Theme:
				buffer[offset] = 3;
				break;
			}
			Array.Copy(BitConverter.GetBytes(rgb), 0, buffer, offset + 2, 4);
			// Stop position is divided by 100 (50 becomes 0.5); the tint is stored unscaled as a
			// double at +14.
			Array.Copy(BitConverter.GetBytes(stop.GetSeconds() / 100.0), 0, buffer, offset + 6, 8);
			Array.Copy(BitConverter.GetBytes(stop.Styles.Tint()), 0, buffer, offset + 14, 8);
			offset += 22;
		}
		return offset;
	}
}
internal class ExtraFields : PacketBase
{
	internal ExtraFields()
	{
		Tag(65);
	}

	/// <summary>
	/// Four 16-bit layout values, each truncated to ushort, are followed by the alignment byte at
	/// index 8; byte 9 stays zero.
	/// </summary>
	internal void BuildRecord(LineLayout layout)
	{
		Size(10);
		data = new byte[10];
		Array.Copy(BitConverter.GetBytes((ushort)layout.GetHeight()), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)layout.GetWidth()), 0, data, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)layout.GetLeftEdge()), 0, data, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)layout.GetTopEdge()), 0, data, 6, 2);
		data[8] = layout.GetAlignment();
	}

	/// <summary>
	/// Produces exactly the same bytes as BuildRecord.
	/// </summary>
	internal void BuildSummary(LineLayout layout)
	{
		Size(10);
		data = new byte[10];
		Array.Copy(BitConverter.GetBytes((ushort)layout.GetHeight()), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)layout.GetWidth()), 0, data, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)layout.GetLeftEdge()), 0, data, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)layout.GetTopEdge()), 0, data, 6, 2);
		data[8] = layout.GetAlignment();
	}
}
internal class RangeSelection
{
	private SheetRange owner;

	private ArrayList children;

	[System.Runtime.CompilerServices.SpecialName]
	internal SheetRange Owner()
	{
		return owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Owner(SheetRange value)
	{
		owner = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ArrayList Children()
	{
		return children;
	}

	internal RangeSelection()
	{
		children = new ArrayList();
	}

	/// <summary>
	/// Appends the source's children to this list rather than replacing it, and shares both the
	/// element references and the owner. Each element is cast to GridPosition, so an element of
	/// another type throws InvalidCastException.
	/// </summary>
	internal void CopyFrom(RangeSelection source)
	{
		if (source.children != null && source.children.Count > 0)
		{
			for (int i = 0; i < source.children.Count; i++)
			{
				GridPosition position = (GridPosition)source.children[i];
				children.Add(position);
			}
		}
		owner = source.owner;
	}
}
internal class BlockWriter : PacketBase
{
	/// <summary>
	/// Layout is a 2-byte count, then 8 bytes per range: FirstX and LastX as ushort, FirstY and
	/// LastY as single bytes at +6 and +8 from the range's base, with the bytes at +7 and +9 left
	/// zero. Three ranges give a size of 26.
	/// </summary>
	internal BlockWriter(CellRangeCollection ranges)
	{
		Tag(229);
		Size((short)(ranges.Count * 8 + 2));
		data = new byte[Size()];
		// This overload of Array.Copy copies only the first two bytes of the count, into data[0]
		// and data[1].
		Array.Copy(BitConverter.GetBytes((short)ranges.Count), data, 2);
		int num = 0;
		while (true)
		{
			if (num >= ranges.Count)
			{
				break;
			}
			RangeBounds bounds = ranges[num];
			Array.Copy(BitConverter.GetBytes((ushort)bounds.FirstX), 0, data, 8 * num + 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)bounds.LastX), 0, data, 8 * num + 4, 2);
			data[8 * num + 6] = (byte)bounds.FirstY;
			data[8 * num + 8] = (byte)bounds.LastY;
			num++;
		}
	}

	/// <summary>
	/// Writes the slice from start up to, but not including, end, packed from the front; start 2
	/// and end 5 give three entries, with ranges[2] placed first.
	/// </summary>
	internal BlockWriter(CellRangeCollection ranges, int start, int end)
	{
		Tag(229);
		Size((short)((end - start) * 8 + 2));
		data = new byte[Size()];
		Array.Copy(BitConverter.GetBytes((short)(end - start)), data, 2);
		int num = start;
		while (true)
		{
			if (num >= end)
			{
				break;
			}
			RangeBounds bounds = ranges[num];
			Array.Copy(BitConverter.GetBytes((ushort)bounds.FirstX), 0, data, 8 * (num - start) + 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)bounds.LastX), 0, data, 8 * (num - start) + 4, 2);
			data[8 * (num - start) + 6] = (byte)bounds.FirstY;
			data[8 * (num - start) + 8] = (byte)bounds.LastY;
			num++;
		}
	}
}
