/*
 * Serializes a conditional formatting rule cell and a colour scale format into BIFF record
 * payloads. MessageBuilder sets its record id at construction, then BuildMessage sizes the data
 * buffer, writes a per-kind code pair and option bytes into a fixed 42-byte header, and appends
 * the text, formula and value bytes after it. AddressMessageBuilder fills a six-byte payload from
 * a code and two option bits. Each build call replaces data, so only the last call's payload
 * remains.
 */
using System;

internal class MessageBuilder : BiffRecord
{
	internal MessageBuilder()
	{
		recordId = 463;
	}

	internal void BuildMessage(FormulaCell3 cell)
	{
		AboveAverageOptions settings = default(AboveAverageOptions);
		byte flags = 0;
		// The fixed header is 42 bytes. The variable parts add to it: with 8 formula bytes, no
		// value bytes and text "abc", length is 42 + 8 + (4 + 3 * 2) = 60.
		int length = 42;
		byte[] formulaBytes = null;
		byte[] valueBytes = null;
		RecordKind kind = cell.ValueType;
		formulaBytes = cell.FormulaBytes;
		valueBytes = cell.ValueBytes;
		string text = cell.Text;
		int offset = 0;
		ValueKind2 period = default(ValueKind2);
		if (formulaBytes != null) length += formulaBytes.Length;
		if (valueBytes != null) length += valueBytes.Length;
		if (text != null)
		{
		  length += 4 + text.Length * 2;
		}
		else
		{
		  // Null text still reserves four bytes, which are later filled with 0xFF.
		  length += 4;
		}

		data = new byte[length];
		// Each kind writes a code at byte 0 and a subtype at byte 4, and some kinds also write
		// byte 16. Kinds not listed have no default branch, so both bytes stay zero.
		switch (kind)
		{
		case RecordKind.CellValue:
		  {
		    data[0] = (1);
		    data[4] = (0);
		    data[16] = (byte)ContentTypeCatalog.ChartKindToCode(cell.Kind);
		    break;
		  }

		case RecordKind.Expression:
		  {
		    data[0] = (2);
		    data[4] = (0);
		    break;
		  }

		case RecordKind.ColorScale:
		  {
		    data[0] = (3);
		    data[4] = (2);
		    break;
		  }

		case RecordKind.DataBar:
		  {
		    data[0] = (4);
		    data[4] = (3);
		    break;
		  }

		case RecordKind.IconSet:
		  {
		    data[0] = (6);
		    data[4] = (4);
		    break;
		  }

		case RecordKind.TopBottom:
		  {
		    data[0] = (5);
		    data[4] = (5);
		    data[16] = (byte)cell.Layout.Limit;
		    break;
		  }

		case RecordKind.UniqueValues:
		  {
		    data[0] = (2);
		    data[4] = (7);
		    break;
		  }

		case RecordKind.DuplicateValues:
		  {
		    data[0] = (2);
		    data[4] = (27);
		    break;
		  }

		// The four text-match kinds share subtype 8 and differ only in byte 16, from 0 to 3.
		case RecordKind.ContainsText:
		  {
		    data[0] = (2);
		    data[4] = (8);
		    data[16] = (0);
		    break;
		  }

		case RecordKind.NotContainsText:
		  {
		    data[0] = (2);
		    data[4] = (8);
		    data[16] = (1);
		    break;
		  }

		case RecordKind.BeginsWith:
		  {
		    data[0] = (2);
		    data[4] = (8);
		    data[16] = (2);
		    break;
		  }

		case RecordKind.EndsWith:
		  {
		    data[0] = (2);
		    data[4] = (8);
		    data[16] = (3);
		    break;
		  }

		case RecordKind.ContainsBlanks:
		  {
		    data[0] = (2);
		    data[4] = (9);
		    break;
		  }

		case RecordKind.NotContainsBlanks:
		  {
		    data[0] = (2);
		    data[4] = (10);
		    break;
		  }

		case RecordKind.ContainsErrors:
		  {
		    data[0] = (2);
		    data[4] = (11);
		    break;
		  }

		case RecordKind.NotContainsErrors:
		  {
		    data[0] = (2);
		    data[4] = (12);
		    break;
		  }

		case RecordKind.TimePeriod:
		  {
		    period = cell.Comparison;
		    switch (period)
		    {
		    case ValueKind2.Today:
		      {
		        data[0] = (2);
		        data[4] = (15);
		        break;
		      }

		    case ValueKind2.Yesterday:
		      {
		        data[0] = (2);
		        data[4] = (17);
		        break;
		      }

		    case ValueKind2.Tomorrow:
		      {
		        data[0] = (2);
		        data[4] = (16);
		        break;
		      }

		    case ValueKind2.Last7Days:
		      {
		        data[0] = (2);
		        data[4] = (18);
		        break;
		      }

		    case ValueKind2.ThisMonth:
		      {
		        data[0] = (2);
		        data[4] = (24);
		        break;
		      }

		    case ValueKind2.LastMonth:
		      {
		        data[0] = (2);
		        data[4] = (19);
		        break;
		      }

		    case ValueKind2.NextMonth:
		      {
		        data[0] = (2);
		        data[4] = (20);
		        break;
		      }

		    case ValueKind2.ThisWeek:
		      {
		        data[0] = (2);
		        data[4] = (21);
		        break;
		      }

		    case ValueKind2.LastWeek:
		      {
		        data[0] = (2);
		        data[4] = (23);
		        break;
		      }

		    case ValueKind2.NextWeek:
		      {
		        data[0] = (2);
		        data[4] = (22);
		        break;
		      }

		    // Any unlisted period falls back to the same codes as Today.
		    default:
		      {
		        data[0] = (2);
		        data[4] = (15);
		        break;
		      }
		    }

		    break;
		  }

		case RecordKind.AboveAverage:
		  {
		    settings = cell.Options;
		    // The level goes into bytes 16 to 19, in BitConverter's machine byte order.
		    byte[] levelBytes = BitConverter.GetBytes(settings.Level);
		    Array.Copy(levelBytes, 0, data, 16, 4);
		    // Visible and Locked select one of four subtypes: both set gives 29, Visible only
		    // gives 25, Locked only gives 30, and neither gives 26.
		    if (settings.Visible)
		    {
		      if (settings.Locked)
		      {
		        data[0] = (2);
		        data[4] = (29);
		      }
		      else
		      {
		        data[0] = (2);
		        data[4] = (25);
		      }
		    }
		    else
		    {
		      if (settings.Locked)
		      {
		        data[0] = (2);
		        data[4] = (30);
		      }
		      else
		      {
		        data[0] = (2);
		        data[4] = (26);
		      }
		    }

		    break;
		  }
		}

		byte[] d = BitConverter.GetBytes(cell.Revision);
		Array.Copy(d, 0, data, 8, 4);
		d = BitConverter.GetBytes(cell.Position);
		Array.Copy(d, 0, data, 12, 4);
		// Shared adds 2, Layout.Visible adds 8 and Layout.Enabled adds 16. A shared, enabled rule
		// that is not visible gets 18. The Layout bits are skipped when Layout is null.
		flags = 0;
		if (cell.IsShared)
		{
		  flags |= 2;
		}

		if (cell.Layout != null)
		{
		  if (cell.Layout.Visible)
		  {
		    flags |= 8;
		  }

		  if (cell.Layout.Enabled)
		  {
		    flags |= 16;
		  }
		}

		data[28] = flags;

		// Only the first four bytes are copied into the header, so a non-null formula array must
		// hold at least four bytes or Array.Copy throws. The full array is appended again after
		// the text.
		if (formulaBytes != null)
		{
		  Array.Copy(formulaBytes, 0, data, 30, 4);
		}

		if (valueBytes != null)
		{
		  Array.Copy(valueBytes, 0, data, 34, 4);
		}

		// The variable part starts right after the header. Each write advances offset, so the
		// text, formula and value bytes follow in that order.
		offset = 42;
		if (text != null)
		{
		  BinaryCodec.WriteString(data, ref offset, text);
		}
		else
		{
		  byte[] o = new byte[]
		  {
		    0xff, 0xff, 0xff, 0xff
		  };
		  Array.Copy(o, 0, data, offset, 4);
		  offset += 4;
		}

		if (formulaBytes != null)
		{
		  Array.Copy(formulaBytes, 0, data, offset, formulaBytes.Length);
		  offset += formulaBytes.Length;
		}

		if (valueBytes != null)
		{
		  Array.Copy(valueBytes, 0, data, offset, valueBytes.Length);
		  offset += valueBytes.Length;
		}
	}
}

internal class AddressMessageBuilder : BiffRecord
{
	internal AddressMessageBuilder()
	{
		recordId = 465;
	}

	internal void BuildAddressFlags(ColorScaleFormat format)
	{
		// Bytes 0 to 3 hold the code and byte 4 holds the option bits. Byte 5 stays zero.
		data = new byte[6];
		byte[] c = BitConverter.GetBytes(ContentTypeCatalog.FontFamilyToCode(format.ValueType()));
		Array.Copy(c, 0, data, 0, 4);
		// The bit is set when the value is hidden. A hidden value with a custom format gives byte
		// 4 a value of 2 | 4 = 6.
		if (!format.ShowValue())
		{
		  data[4] |= 2;
		}
		if (format.IsCustom())
		{
		  data[4] |= 4;
		}
	}
}
