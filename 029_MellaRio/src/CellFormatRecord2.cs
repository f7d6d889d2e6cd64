/*
 * Builds an 18-byte record with tag 4194 from a chart element format. The constructor starts from
 * set defaults, then writes each setting the format marks as non-default into its slot and clears
 * the matching flag bit in byte 16. The three conversion methods turn a double or DateTime value
 * into what the record stores: a plain number, a date serial, or a count of years or months.
 */
using System;

internal class CellFormatRecord2 : PacketBase
{
	internal CellFormatRecord2(ChartElementFormat format)
	{
		this.Tag(4194);
		this.Size(18);
		this.data = new byte[18];
		// Width and minimum size default to 1, and byte 16 starts with every flag set except 0x10;
		// each override below clears its own bit.
		this.data[4] = 1;
		this.data[8] = 1;
		this.data[16] = 239;
		bool date1904 = format.Workbook().Workbook.rgl().adat().xip();
		bool useUnit = false;
		// Only a time marker sets 0x10, and useUnit can become true only here: time marker, hidden
		// frame, and a frame other than Day.
		if (format.Marker() == Precision2.Time)
		{
			this.data[16] |= 0x10;
			if (!format.FrameVisible())
			{
				this.data[16] &= 0xdf;
				useUnit = format.Frame() != AlignmentMode3.Day;
			}
			// The unit codes are 1 for Month and 2 for Year; any other frame leaves the byte at 0,
			// and bytes 6 and 10 follow the same rule.
			switch (format.Frame())
			{
				case AlignmentMode3.Month:
					this.data[12] = 1;
					break;

				case AlignmentMode3.Year:
					this.data[12] = 2;
					break;
			}
		}
		if (!format.IsDefaultInternal())
		{
			this.data[16] &= 0xfb;
			if ((format.Marker() == Precision2.Time) || (format.Marker() == Precision2.Automatic))
			{
				switch (format.SecondFrame())
				{
					case AlignmentMode3.Month:
						this.data[6] = 1;
						break;

					case AlignmentMode3.Year:
						this.data[6] = 2;
						break;
				}
			}
			// The width is cast to ushort, so values above 65535 wrap and only the low two bytes
			// are stored.
			Array.Copy(BitConverter.GetBytes((ushort) format.Width()), 0, this.data, 4, 2);
		}
		if (!format.IsAutoSizeInternal())
		{
			this.data[16] &= 0xf7;
			if ((format.Marker() == Precision2.Time) || (format.Marker() == Precision2.Automatic))
			{
				switch (format.ThirdFrame())
				{
					case AlignmentMode3.Month:
						this.data[10] = 1;
						break;

					case AlignmentMode3.Year:
						this.data[10] = 2;
						break;
				}
			}
			Array.Copy(BitConverter.GetBytes((ushort) format.MinimumSize()), 0, this.data, 8, 2);
		}
		if (!format.IsAutomaticInternal())
		{
			this.data[16] &= 0xfe;
			// The value must be a double or a DateTime, or the cast in ConvertToSerial throws
			// InvalidCastException.
			double num2 = this.ConvertToSerial(format.NumericValue(), useUnit, format.Frame(), date1904);
			Array.Copy(BitConverter.GetBytes((ushort) num2), 0, this.data, 0, 2);
		}
		if (!format.HasAlternate2())
		{
			this.data[16] &= 0xfd;
			double d = this.ConvertToSerial(format.AlternateValue(), useUnit, format.Frame(), date1904);
			Array.Copy(BitConverter.GetBytes((ushort) d), 0, this.data, 2, 2);
		}
		if (format.Marker() != Precision2.Automatic)
		{
			this.data[16] &= 0x7f;
		}
		if (format.ValueMode2() == ValueKind5.Custom)
		{
			// Bit 0x40 is cleared for a custom value mode and then set again below whenever
			// IsCustom is true.
			this.data[16] &= 0xbf;
			Array.Copy(BitConverter.GetBytes((ushort) format.Scale()), 0, this.data, 14, 2);
		}
		if (format.IsCustom)
		{
			this.data[16] |= 0x40;
		}
	}

	internal double ConvertToSerial(object value, bool useUnit, AlignmentMode3 unit, bool date1904)
	{
		if (useUnit)
		{
			if (value is double)
			{
				return this.ValueToSerial((double) value, unit, date1904);
			}
			return this.DateToSerial((DateTime) value, unit, date1904);
		}
		if (value is double)
		{
			return (double) value;
		}
		return FormatDetector.ToSerialDate((DateTime) value, date1904);
	}

	/// <summary>
	/// 0x76c is 1900 and 0x770 is 1904, chosen by date1904. Example with Month, 1900 base and March
	/// 2020: (2020 - 1900) * 12 + 3 - 1 = 1442.
	/// </summary>
	internal double DateToSerial(DateTime value, AlignmentMode3 unit, bool date1904)
	{
		switch (unit)
		{
			case AlignmentMode3.Year:
				return (value.Year - (!date1904 ? 0x76c : 0x770));

			case AlignmentMode3.Month:
				return ((((value.Year - (!date1904 ? 0x76c : 0x770)) * 12) + value.Month) - 1);
		}
		return FormatDetector.ToSerialDate(value, date1904);
	}

	/// <summary>
	/// A double is first turned back into a DateTime, then counted in years or months as
	/// DateToSerial does; for any other unit the number is returned unchanged.
	/// </summary>
	internal double ValueToSerial(double value, AlignmentMode3 unit, bool date1904)
	{
		switch (unit)
		{
			case AlignmentMode3.Year:
			{
				DateTime dateTime = FormatDetector.ToDateTimeValue(value, date1904);
				return (dateTime.Year - (!date1904 ? 0x76c : 0x770));
			}
			case AlignmentMode3.Month:
			{
				DateTime time2 = FormatDetector.ToDateTimeValue(value, date1904);
				return ((((time2.Year - (!date1904 ? 0x76c : 0x770)) * 12) + time2.Month) - 1);
			}
		}
		return value;
	}
}
