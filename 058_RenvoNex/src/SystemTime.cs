/*
 * Holds a SYSTEMTIME-shaped record whose day slot is read as "Nth weekday of a month", and turns
 * that yearly rule into dates or a recurrence string. ReadFrom fills the fields from sixteen bytes
 * of a stream. GetOccurrenceDate resolves the rule in a given year, and ToDateTime uses the stored
 * year. ToRecurrenceRule renders the same rule as text.
 */
using System;
using System.IO;
internal sealed class SystemTime
{
    private ushort year;
    private ushort month;
    private DayOfWeek dayOfWeek;
    /// <summary>
    /// Week of the month: 1 to 4 count from the start, and 5 means the last such weekday.
    /// </summary>
    private MeetingResponse occurrence;
    private ushort hour;
    private ushort minute;
    private ushort second;
    private ushort millisecond;
    public ushort Year
    {
        get
        {
            return year;
        }
        set
        {
            year = value;
        }
    }
    public ushort Month
    {
        get
        {
            return month;
        }
        set
        {
            month = value;
        }
    }
    public DayOfWeek DayOfWeek
    {
        get
        {
            return dayOfWeek;
        }
        set
        {
            dayOfWeek = value;
        }
    }
    public MeetingResponse Occurrence
    {
        get
        {
            return occurrence;
        }
        set
        {
            occurrence = value;
        }
    }
    public ushort Hour
    {
        get
        {
            return hour;
        }
        set
        {
            hour = value;
        }
    }
    public ushort Minute
    {
        get
        {
            return minute;
        }
        set
        {
            minute = value;
        }
    }
    public ushort Second
    {
        get
        {
            return second;
        }
        set
        {
            second = value;
        }
    }
    public ushort Millisecond
    {
        get
        {
            return millisecond;
        }
        set
        {
            millisecond = value;
        }
    }
    public DateTime ToDateTime()
    {
        return GetOccurrenceDate((int)year);
    }
    internal static SystemTime ReadFrom(BinaryReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // Stream.Length needs a seekable stream. The sixteen bytes are eight little-endian 16-bit
        // words, read in the order below.
        if (reader.BaseStream.Length - reader.BaseStream.Position < 16L)
        {
            throw new ArgumentException("SYSTEMTIME should contain 16 bytes", "reader");
        }
        SystemTime systemTime = new SystemTime();
        systemTime.year = reader.ReadUInt16();
        systemTime.month = reader.ReadUInt16();
        systemTime.dayOfWeek = (DayOfWeek)reader.ReadUInt16();
        // The fourth word, the day slot of the SYSTEMTIME layout, is stored as the occurrence.
        systemTime.occurrence = (MeetingResponse)reader.ReadUInt16();
        systemTime.hour = reader.ReadUInt16();
        systemTime.minute = reader.ReadUInt16();
        systemTime.second = reader.ReadUInt16();
        systemTime.millisecond = reader.ReadUInt16();
        return systemTime;
    }
    internal RecurrenceRule ToRecurrenceRule()
    {
        string dayName;
        switch (dayOfWeek)
        {
            case DayOfWeek.Monday:
                dayName = "MO";
                break;
            case DayOfWeek.Tuesday:
                dayName = "TU";
                break;
            case DayOfWeek.Wednesday:
                dayName = "WE";
                break;
            case DayOfWeek.Thursday:
                dayName = "TH";
                break;
            case DayOfWeek.Friday:
                dayName = "FR";
                break;
            case DayOfWeek.Saturday:
                dayName = "SA";
                break;
            // Sunday and any value outside 0–6 both map to SU.
            default:
                dayName = "SU";
                break;
        }
        // For example, occurrence 5, Sunday and month 10 give FREQ=YEARLY;BYDAY=-1SU;BYMONTH=10.
        string rule = string.Format("FREQ=YEARLY;BYDAY={0}{1};BYMONTH={2}", ((int)occurrence == 5) ? -1 : (int)occurrence, dayName, month);
        return new RecurrenceRule(new RecurrenceRule2(rule));
    }
    internal DateTime GetOccurrenceDate(int targetYear)
    {
        // Years before 1601 become 1601 and month 0 becomes January. The time fields must be in
        // DateTime's ranges, or the constructor throws.
        int num5 = (targetYear < 1601) ? 1601 : targetYear;
        int monthValue;
        if (month != 0)
        {
            monthValue = month;
        }
        else
        {
            monthValue = 1;
        }
        DateTime dateTime = new DateTime(num5, monthValue, 1, (int)hour, (int)minute, (int)second, (int)millisecond);
        // Days from the 1st to the first matching weekday, wrapped into 0–6, then moved forward by
        // whole weeks for the occurrence.
        int num = (int)dayOfWeek - (int)dateTime.DayOfWeek;
        if (num < 0)
        {
            num += 7;
        }
        num += 7 * ((int)occurrence - 1);
        int num2 = DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
        // An offset past the month's end gives a ceiling of 1, so one week is taken back. For
        // example, February 2023 starts on a Wednesday; Tuesday occurrence 5 gives 6 + 28 = 34,
        // and (1 + 34 − 28) / 28 = 0.25 rounds up to 1, so the offset is 27, which is February 28.
        num -= (int)Math.Ceiling((double)((1f + num - num2) / num2)) * 7;
        return dateTime.AddDays((double)num);
    }
    public SystemTime()
    {
    }
}
