/*
 * Stores a date and time as an 8-byte record payload: a 16-bit year at byte 0 and a 16-bit month
 * at byte 2, then one byte each for day, hour, minute and second at bytes 4 to 7. ParseStructure
 * and InfillInternalData move these fields between the record and a DataProvider at fixed offsets.
 * The IValueHolder2.Value property converts between the fields and a DateTime. Every setter except
 * SetYear rejects out-of-range parts with ArgumentOutOfRangeException, while ParseStructure
 * assigns the fields directly without those checks.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordTypeAttribute(TBIFFRecord.PivotDateTime)]
internal class PivotDateTimeRecord : BiffRecordRaw, IValueHolder2, IRecordStorage
{
    private const int RecordSize = 8;

    [FieldLayoutAttribute(0, 2)]
	private ushort m_year;

    [FieldLayoutAttribute(2, 2)]
	private ushort m_month;

    [FieldLayoutAttribute(4, 1)]
	private byte m_day;

    [FieldLayoutAttribute(5, 1)]
	private byte m_hour;

    [FieldLayoutAttribute(6, 1)]
	private byte m_minute;

    [FieldLayoutAttribute(7, 1)]
	private byte m_second;

    public PivotDateTimeRecord()
    {
    }

    public PivotDateTimeRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public PivotDateTimeRecord(int reserve)
        : base(reserve)
    {
    }

    public ushort GetYear()
    {
        return m_year;
    }

    public void SetYear(ushort value)
    {
        // The year is stored without a range check, so any ushort is accepted here.
        m_year = value;
    }

    public ushort GetMonth()
    {
        return m_month;
    }

    public void SetMonth(ushort value)
    {
        int stringKey = 14;

        // Only 1 to 12 is accepted; a month of 0 or 13 throws before the field changes.
        if (value < 1 || value > 12)
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }

        m_month = value;
    }

    public byte GetDay()
    {
        return m_day;
    }

    public void SetDay(byte value)
    {
        int stringKey = 13;

        // The day is checked only against 1 to 31, not against the month, so 31 is accepted even
        // when the month has 30 days; such a combination is rejected only later, when Value builds
        // a DateTime.
        if (value < 1 || value > 31)
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }

        m_day = value;
    }

    public byte GetHour()
    {
        return m_hour;
    }

    public void SetHour(byte value)
    {
        int stringKey = 8;

        // Hours run from 0 to 23; the byte type already rules out negatives, so only the upper
        // bound is tested.
        if (value > 23)
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }

        m_hour = value;
    }

    public byte GetMinute()
    {
        return m_minute;
    }

    public void SetMinute(byte value)
    {
        int stringKey = 9;

        if (value > 59)
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }

        m_minute = value;
    }

    public byte GetSecond()
    {
        return m_second;
    }

    public void SetSecond(byte value)
    {
        int stringKey = 9;

        // Seconds share the 0 to 59 range used for minutes.
        if (value > 59)
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }

        m_second = value;
    }

    /// <summary>
    /// Minimum and maximum sizes are both 8, so the payload length is fixed.
    /// </summary>
    public override int MaximumRecordSize => FixedDataLength();
    public int FixedDataLength()
    {
        return 8;
    }

    public override int MinimumRecordSize => RecordDataLength();
    public int RecordDataLength()
    {
        return 8;
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // Fields are read straight into storage, bypassing the setter checks, so a parsed record
        // can hold values such as month 0.
        m_year = provider.ReadUInt16(offset);
        m_month = provider.ReadUInt16(offset + 2);
        m_day = provider.ReadByte(offset + 4);
        m_hour = provider.ReadByte(offset + 5);
        m_minute = provider.ReadByte(offset + 6);
        m_second = provider.ReadByte(offset + 7);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, m_year);
        provider.WriteUInt16(offset + 2, m_month);
        provider.WriteByte(offset + 4, m_day);
        provider.WriteByte(offset + 5, m_hour);
        provider.WriteByte(offset + 6, m_minute);
        provider.WriteByte(offset + 7, m_second);
        m_iLength = 8;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 8;
    }

    object IValueHolder2.Value
    {
        // Builds the DateTime with zero milliseconds; the DateTime constructor throws
        // ArgumentOutOfRangeException if the stored parts do not form a real date, for example
        // month 0 or April 31.
        get { return new DateTime((int)GetYear(), (int)GetMonth(), (int)GetDay(), (int)GetHour(), (int)GetMinute(), (int)GetSecond(), 0); }
        set
        {
            // The cast throws InvalidCastException unless the value is a boxed DateTime, and
            // NullReferenceException for null. Every part of a valid DateTime already lies inside
            // the setters' ranges, so none of their checks can fire here, and milliseconds are
            // dropped.
            DateTime dateTime = (DateTime)value;
            this.SetYear((ushort)dateTime.Year);
            this.SetMonth(((byte)dateTime.Month));
            this.SetDay((byte)dateTime.Day);
            this.SetHour((byte)dateTime.Hour);
            this.SetMinute((byte)dateTime.Minute);
            this.SetSecond((byte)dateTime.Second);
        }
    }
}
