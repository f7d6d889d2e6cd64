/*
 * Packs axis-scale settings from a CellProperties object into an 18-byte record of type 4194. Byte
 * 16 is a flag byte that starts at 239 and loses one bit for each setting that is not automatic,
 * while the matching values go into fixed offsets. The conversion helpers turn minimum and maximum
 * values, given as doubles or DateTimes, into numbers. They can instead count months or years from
 * the workbook's base year, 1900 or 1904.
 */
using System;

internal class CellRecord5 : RecordBase
{
    /// <summary>
    /// Byte layout: 0–1 minimum, 2–3 maximum, 4–5 major unit (default 1), 6 its Row/Column code,
    /// 8–9 minor unit (default 1), 10 its code, 12 the Brush code, 14–15 scale, 16 flags. Each
    /// numeric value is truncated to an unsigned 16-bit integer.
    /// </summary>
    internal CellRecord5(CellProperties A_0)
    {
        SetRecordType(4194);
        SetLength(18);
        Data = new byte[18];
        Data[4] = 1;
        Data[8] = 1;
        Data[16] = 239;
        bool flag = A_0.Sheet().GetWorkbook().GetInnerBook().GetOptions().IsDate1904();
        // flag2 is true only for OLAP validation with a non-automatic base unit and a Brush other
        // than General. It makes ToNumber count months or years instead of serial dates.
        bool flag2 = false;
        if (A_0.Validation() == AlignmentKind2.OLAP)
        {
            // OLAP sets bit 4, which 239 leaves clear, and a fixed base unit then clears bit 5.
            Data[16] |= 16;
            if (!A_0.IsBaseUnitAuto())
            {
                Data[16] &= 223;
                flag2 = A_0.Brush() != Alignment3.General;
            }
            switch (A_0.Brush())
            {
                case Alignment3.Row:
                    Data[12] = 1;
                    break;
                case Alignment3.Column:
                    Data[12] = 2;
                    break;
            }
        }
        if (!A_0.IsMajorUnitAuto())
        {
            Data[16] &= 251;
            if (A_0.Validation() == AlignmentKind2.OLAP || A_0.Validation() == AlignmentKind2.Manual)
            {
                switch (A_0.ForegroundBrushValue())
                {
                    case Alignment3.Row:
                        Data[6] = 1;
                        break;
                    case Alignment3.Column:
                        Data[6] = 2;
                        break;
                }
            }
            Array.Copy(BitConverter.GetBytes((ushort)A_0.MajorUnit()), 0, Data, 4, 2);
        }
        if (!A_0.IsMinorUnitAuto())
        {
            Data[16] &= 247;
            if (A_0.Validation() == AlignmentKind2.OLAP || A_0.Validation() == AlignmentKind2.Manual)
            {
                switch (A_0.BackgroundBrushValue())
                {
                    case Alignment3.Row:
                        Data[10] = 1;
                        break;
                    case Alignment3.Column:
                        Data[10] = 2;
                        break;
                }
            }
            Array.Copy(BitConverter.GetBytes((ushort)A_0.MinorUnit()), 0, Data, 8, 2);
        }
        // A fixed minimum clears bit 0 and a fixed maximum clears bit 1. Both values go through
        // the conversion chosen by flag2.
        if (!A_0.IsMinAuto())
        {
            Data[16] &= 254;
            double num2 = ToNumber(A_0.ReadValue(), flag2, A_0.Brush(), flag);
            Array.Copy(BitConverter.GetBytes((ushort)num2), 0, Data, 0, 2);
        }
        if (!A_0.IsMaxAuto())
        {
            Data[16] &= 253;
            double num = ToNumber(A_0.MaxValue(), flag2, A_0.Brush(), flag);
            Array.Copy(BitConverter.GetBytes((ushort)num), 0, Data, 2, 2);
        }
        // Bit 7 stays set only for Manual validation.
        if (A_0.Validation() != AlignmentKind2.Manual)
        {
            Data[16] &= 127;
        }
        if (A_0.CrossType() == ValueKind5.Custom)
        {
            Data[16] &= 191;
            Array.Copy(BitConverter.GetBytes((ushort)A_0.Scale()), 0, Data, 14, 2);
        }
        // This runs after the Custom check, so a dirty object sets bit 6 again even when the
        // custom cross type cleared it.
        if (A_0.IsDirty)
        {
            Data[16] |= 64;
        }
    }

    /// <summary>
    /// With A_1 set, a double is read as a serial date and a DateTime as a date, and both are
    /// reduced to months or years according to A_2. Without A_1, a double passes through unchanged
    /// and a DateTime becomes a serial date. Any other type throws InvalidCastException at the
    /// DateTime cast.
    /// </summary>
    internal double ToNumber(object A_0, bool A_1, Alignment3 A_2, bool A_3)
    {
        double result;
        if (A_1)
        {
            if (A_0 is double)
            {
                result = NormalizeValue((double)A_0, A_2, A_3);
            }
            else
            {
                result = DateToNumber((DateTime)A_0, A_2, A_3);
            }
        }
        else if (A_0 is double)
        {
            result = (double)A_0;
        }
        else
        {
            result = DateConverter.Convert((DateTime)A_0, A_3);
        }
        return result;
    }

    /// <summary>
    /// Row returns the months since January of the base year and Column the whole years since it.
    /// For March 2021 in the 1900 system: (2021 − 1900) × 12 + 3 − 1 = 1454 months, or 121 years.
    /// Other values return the serial date.
    /// </summary>
    internal double DateToNumber(DateTime A_0, Alignment3 A_1, bool A_2)
    {
        switch (A_1)
        {
            case Alignment3.Row:
                return (A_0.Year - (A_2 ? 1904 : 1900)) * 12 + A_0.Month - 1;
            case Alignment3.Column:
                return A_0.Year - (A_2 ? 1904 : 1900);
            default:
                return DateConverter.Convert(A_0, A_2);
        }
    }

    /// <summary>
    /// Converts the serial number back to a date first, then applies the same month or year count
    /// as DateToNumber. Other values return A_0 unchanged.
    /// </summary>
    internal double NormalizeValue(double A_0, Alignment3 A_1, bool A_2)
    {
        switch (A_1)
        {
            case Alignment3.Row:
            {
                DateTime dateTime = DateConverter.Convert(A_0, A_2);
                return (dateTime.Year - (A_2 ? 1904 : 1900)) * 12 + dateTime.Month - 1;
            }
            case Alignment3.Column:
            {
                DateTime dateTime = DateConverter.Convert(A_0, A_2);
                return dateTime.Year - (A_2 ? 1904 : 1900);
            }
        }
        return A_0;
    }
}
