/*
 * Builds the sheet prefix of a formula reference from a reference-table index, and packs or
 * unpacks row and column fields in formula byte buffers. A sheet in the current book is written
 * with the workbook's own sheet names. A sheet in an external book is written with the link's
 * sheet names inside quotes, with the book name or file path in brackets. The byte helpers keep
 * columns to 14 bits and rows to 20, and a relative reference stores its distance from an origin
 * cell, which wraps around the grid when decoded.
 */
using System;
using System.Text;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ReferenceCodec
{
	internal static string FormatReference(int referenceIndex, WorkbookContext context, int mode, Hashtable bookNames)
	{
		CellAddress address = context.GetReferenceTable().GetAddress(referenceIndex);
		int bookIndex = address.ColumnIndex;
		int firstSheet = address.RowIndex;
		int lastSheet = address.SheetIndex;
		// Only the current book uses local sheet names; any other book index is looked up among
		// the external links.
		if (bookIndex == context.GetCurrentBookIndex())
		{
			if (firstSheet < 0 || firstSheet >= context.Count)
			{
				return Tools.defaultString;
			}
			string text = context.GetSheet(firstSheet).GetName();
			if (firstSheet != lastSheet)
			{
				text = text + Tools.defaultString + context.GetSheet(lastSheet).GetName();
			}
			if (text.IndexOf('\'') != -1)
			{
				return Tools.defaultString + text.Replace(Tools.defaultString, Tools.defaultString) + Tools.defaultString;
			}
			if (SpreadsheetUtilities.IsValidNamedRange(text))
			{
				text = Tools.defaultString + text + Tools.defaultString;
			}
			return text;
		}
		StringBuilder stringBuilder = new StringBuilder();
		Hyperlink3 link = context.GetExternalLinks().GetLink(bookIndex);
		// An add-in link yields an empty prefix.
		if (link.Kind() == RecordKind2.AddIn)
		{
			return "";
		}
		if (link.SubAddresses() == null || firstSheet < 0 || firstSheet >= link.SubAddresses().Length)
		{
			return Tools.defaultString;
		}
		string name = link.SubAddresses()[firstSheet];
		stringBuilder.Append('\'');
		// Mode 1 names the book through bookNames, keyed by book index; other modes write the
		// link's path.
		if (mode == 1)
		{
			stringBuilder.Append('[');
			stringBuilder.Append(bookNames[bookIndex]);
		}
		else
		{
			string path = link.FormatAddress(context.GetWorkbook());
			path = path.Replace('/', '\\');
			// The directory stays outside the brackets: C:/dir/Book.xlsx with sheet Data becomes
			// 'C:\dir\[Book.xlsx]Data'.
			int separator = path.LastIndexOf('\\');
			if (separator != -1)
			{
				stringBuilder.Append(path.Substring(0, separator + 1));
				stringBuilder.Append('[');
				stringBuilder.Append(path.Substring(separator + 1));
			}
			else if (path.Length > 2 && path[1] == ':')
			{
				stringBuilder.Append(path.Substring(0, 3));
				stringBuilder.Append('[');
				stringBuilder.Append(path.Substring(3));
			}
			else
			{
				stringBuilder.Append('[');
				stringBuilder.Append(path);
			}
		}
		stringBuilder.Append(']');
		if (name.IndexOf('\'') != -1)
		{
			name = name.Replace(Tools.defaultString, Tools.defaultString);
		}
		stringBuilder.Append(name);
		// A sheet span adds a colon and the last sheet's name before the closing quote.
		if (firstSheet != lastSheet)
		{
			stringBuilder.Append(':');
			name = link.SubAddresses()[lastSheet];
			if (name.IndexOf('\'') != -1)
			{
				name = name.Replace(Tools.defaultString, Tools.defaultString);
			}
			stringBuilder.Append(name);
		}
		stringBuilder.Append('\'');
		return stringBuilder.ToString();
	}

	internal static int ReadUInt14(byte[] buffer, int offset)
	{
		// Drops the top two bits of the 16-bit word, which the short writers below leave in place
		// as flags.
		return BitConverter.ToUInt16(buffer, offset) & 0x3FFF;
	}

	internal static int ReadInt20(byte[] buffer, int offset)
	{
		return BitConverter.ToInt32(buffer, offset) & 0xFFFFF;
	}

	internal static int DecodeRow20(byte[] buffer, int offset, int origin, byte flags)
	{
		// Without the 0x80 flag the stored row is returned as it is. With the flag, it is a
		// distance from origin that wraps past row 1048575. Example: 10 from origin 1048570 gives
		// 1048580, which wraps to 4.
		if ((flags & 0x80) == 0)
		{
			return BitConverter.ToInt32(buffer, offset);
		}
		int num = BitConverter.ToInt32(buffer, offset);
		if (num + origin > 1048575)
		{
			return num + origin - 1048575 - 1;
		}
		return num + origin;
	}

	internal static void WriteInt32Offset(byte[] buffer, int offset, int value, int origin, bool absolute, bool relative)
	{
		if (!absolute && relative)
		{
			int num = value - origin;
			byte[] array = BitConverter.GetBytes(num);
			// On a little-endian platform this clears bits 20 to 31, leaving a 20-bit
			// two's-complement distance. Example: value 3 at origin 5 stores 0xFFFFE, and
			// DecodeRow20 adds 5 and wraps back to 3.
			if (num < 0)
			{
				array[3] = 0;
				array[2] &= 0xF;
			}
			Array.Copy(array, 0, buffer, offset, 4);
			return;
		}
		Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 4);
	}

	internal static void WriteShortOffset(byte[] buffer, int offset, int value, int origin, bool absolute, bool relative)
	{
		byte[] array;
		if (!absolute && relative)
		{
			array = BitConverter.GetBytes((short)(value - origin));
		}
		else
		{
			array = BitConverter.GetBytes((short)value);
		}
		buffer[offset] = array[0];
		// Writes only the low 14 bits and keeps the two high bits already in the buffer. Example:
		// value 2 at origin 5 stores 0x3FFD, which DecodeColumn14 turns back into 2.
		buffer[offset + 1] = (byte)((array[1] & 0x3F) | (buffer[offset + 1] & 0xC0));
	}

	internal static void WriteShortOffsetAlt(byte[] buffer, int offset, int value, int origin, bool absolute, bool relative)
	{
		byte[] array;
		if (!absolute && relative)
		{
			array = BitConverter.GetBytes((short)(value - origin));
		}
		else
		{
			array = BitConverter.GetBytes((short)value);
		}
		buffer[offset] = array[0];
		buffer[offset + 1] = (byte)((array[1] & 0x3F) | (buffer[offset + 1] & 0xC0));
	}

	internal static int DecodeColumn14(byte[] buffer, int offset, int origin, byte flags)
	{
		// Flag 0x40 marks a relative column, which is added to origin and wrapped past 16383.
		if ((flags & 0x40) == 0)
		{
			return BitConverter.ToUInt16(buffer, offset) & 0x3FFF;
		}
		int num = BitConverter.ToUInt16(buffer, offset) & 0x3FFF;
		if (num + origin > 16383)
		{
			return num + origin - 16383 - 1;
		}
		return num + origin;
	}
}
