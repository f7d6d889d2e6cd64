/*
 * Builds a packet describing a CellFormat5. The body has a 16-byte fixed part that holds the
 * format's flags and a numeric code chosen by GetFormatCode from the format's kind, followed by
 * the name when one is set.
 */
using System;
using System.Text;

internal class ParameterDescriptor : PacketBase
{
	internal ParameterDescriptor(CellFormat5 format)
	{
		Tag(2064);
		Size(16);
		string val = format.Name;
		if (val != null)
		{
			// A non-null name enlarges the body beyond the 16-byte fixed part by the size that
			// GetUnicodeStringSize reports.
			Size((short)(Size() + (short)SpreadsheetUtilities.GetUnicodeStringSize(val)));
		}
		data = new byte[Size()];
		data[0] = 16;
		data[1] = 8;
		int flags = format.Flags;
		// The flags take bytes 8 to 11, and the first two bytes of the code go at 12 and 13. Bytes
		// 2 to 7 are left zero.
		Array.Copy(BitConverter.GetBytes(flags), 0, data, 8, 4);
		Array.Copy(BitConverter.GetBytes(GetFormatCode(format.GetKind())), 0, data, 12, 2);
		if (val != null)
		{
			// The name's character count is stored at byte 14, and the string itself is written
			// from byte 16.
			Array.Copy(BitConverter.GetBytes(val.Length), 0, data, 14, 2);
			StringCodec.WritePrefixedString(data, 16, val);
		}
	}

	private static int GetFormatCode(NumberFormatId kind)
	{
		switch (kind)
		{
			case NumberFormatId.Default:
				return 4117;
			case NumberFormatId.None:
				return 1;
			case NumberFormatId.Integer:
				return 4096;
			case NumberFormatId.Decimal:
				return 4097;
			case NumberFormatId.Percent:
				return 4098;
			case NumberFormatId.Currency:
				return 4099;
			case NumberFormatId.Date:
				return 4100;
			case NumberFormatId.Time:
				return 4101;
			case NumberFormatId.DateTime:
				return 4102;
			case NumberFormatId.Fraction:
				return 4103;
			case NumberFormatId.Scientific:
				return 4104;
			case NumberFormatId.Text:
				return 4105;
			case NumberFormatId.Accounting:
				return 4106;
			case NumberFormatId.Special:
				return 4107;
			case NumberFormatId.Custom:
				return 4108;
			case NumberFormatId.Boolean:
				return 4109;
			case NumberFormatId.Duration:
				return 4110;
			case NumberFormatId.ShortDate:
				return 4111;
			case NumberFormatId.LongDate:
				return 4112;
			case NumberFormatId.ShortTime:
				return 4113;
			case NumberFormatId.LongTime:
				return 4114;
			case NumberFormatId.Thousands:
				return 4115;
			// Any kind not listed above gets the same code as None.
			default:
				return 1;
		}
	}
}
