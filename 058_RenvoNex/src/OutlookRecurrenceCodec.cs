/*
 * Converts recurrence rules between a binary byte layout and pattern objects.
 * DecodeRecurrencePattern reads a byte array field by field, picks a pattern class from the
 * frequency and pattern type, and fills it in. EncodeRule goes the other way: it takes a
 * component's RRULE property, builds a pattern through CreatePattern, works out start and end
 * dates from a RecurrenceSet, and passes them to EncodePattern to write the bytes. The small
 * helpers map RRULE day codes, ordinals, COUNT and UNTIL onto pattern values, and dates in the
 * layout are whole minutes counted from 1 January 1601.
 */
using System;
using System.IO;
using RenvoNex.Outlook;

/// <summary>
/// Has no fields, and every method works only on its arguments, so calls need no particular order.
/// </summary>
internal static class OutlookRecurrenceCodec
{
    /// <summary>
    /// Reads fields in a fixed order, so changing any read shifts every later field. A null array
    /// throws ArgumentNullException, and an unhandled frequency throws ArgumentOutOfRangeException.
    /// An array too short for a numeric read ends in EndOfStreamException from the reader.
    /// </summary>
    internal static RecurrencePattern2 DecodeRecurrencePattern(byte[] recurrencePattern)
    {
        if (recurrencePattern == null)
        {
            throw new ArgumentNullException("recurrencePattern");
        }
        RecurrencePattern2 pattern = null;
        using (BinaryReader reader = new BinaryReader(new MemoryStream(recurrencePattern)))
        {
            // The first four bytes are passed over without being checked.
            reader.ReadBytes(4);
            // Both values are little-endian 16-bit numbers, and the casts accept any value. Only
            // the frequency is range-checked, by the switch's default case.
            OutlookRecurrenceFrequency frequency = (OutlookRecurrenceFrequency)reader.ReadUInt16();
            OutlookRecurrencePatternType patternType = (OutlookRecurrencePatternType)reader.ReadUInt16();
            switch (frequency)
            {
                case OutlookRecurrenceFrequency.Daily:
                    // A daily frequency whose pattern type is Week produces a weekly pattern, so
                    // the weekly pattern's own reader handles the fields that follow.
                    if (patternType == OutlookRecurrencePatternType.Week)
                    {
                        pattern = new WeeklyRecurrence2();
                    }
                    else
                    {
                        pattern = new DailyRecurrencePattern();
                    }
                    break;
                case OutlookRecurrenceFrequency.Weekly:
                    pattern = new WeeklyRecurrence2();
                    break;
                case OutlookRecurrenceFrequency.Monthly:
                case OutlookRecurrenceFrequency.Yearly:
                    // Nth-style types get MonthlyRecurrencePattern, which the yearly branch at the
                    // end depends on. Every other monthly or yearly type becomes a day-of-month
                    // MonthlyPattern.
                    if (patternType == OutlookRecurrencePatternType.MonthNth
                        || patternType == OutlookRecurrencePatternType.HijriMonthNth)
                    {
                        pattern = new MonthlyRecurrencePattern();
                    }
                    else
                    {
                        pattern = new MonthlyPattern();
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            pattern.SetPatternType(patternType);
            pattern.SetCalendarType((OutlookRecurrenceCalendarType)reader.ReadUInt16());
            reader.ReadBytes(4);
            uint period;
            // Daily periods are stored multiplied by 1440 and are integer-divided back here. A
            // stored 2880 gives a period of 2, and a stored 2000 truncates to 1.
            if (frequency == OutlookRecurrenceFrequency.Daily)
            {
                period = reader.ReadUInt32() / 1440u;
            }
            else
            {
                period = reader.ReadUInt32();
            }
            pattern.set_Period(period);
            // After four more skipped bytes, the subclass reads its own fields, so the reader must
            // sit exactly at their start.
            reader.ReadBytes(4);
            pattern.ReadPatternTypeSpecific(reader);
            // A stored 0xFFFFFFFF casts to -1 and is normalised to NeverEnd.
            pattern.SetEndType((OutlookRecurrenceEndType)reader.ReadUInt32());
            if ((int)pattern.GetEndType() == -1)
            {
                pattern.SetEndType(OutlookRecurrenceEndType.NeverEnd);
            }
            // The count field is always present and is always consumed to keep the position in
            // step, but it is kept only for EndAfterNOccurrences.
            if (pattern.GetEndType() == OutlookRecurrenceEndType.EndAfterNOccurrences)
            {
                pattern.SetOccurrenceCount(reader.ReadUInt32());
            }
            else
            {
                reader.ReadUInt32();
            }
            pattern.SetFirstDayOfWeek((DayOfWeek)reader.ReadUInt32());
            if (pattern is MonthlyRecurrencePattern && pattern.GetFrequency() == OutlookRecurrenceFrequency.Yearly)
            {
                // For yearly nth patterns, two counted lists of four-byte dates are skipped so the
                // start date field that follows can be reached.
                int count = reader.ReadInt32();
                reader.ReadBytes(count * 4);
                count = reader.ReadInt32();
                reader.ReadBytes(count * 4);
                // Only the month of this minute count is used; for example, 44640 minutes lands on
                // 1 February 1601, which gives month 2. The marker value that EncodePattern writes
                // for a missing date leaves the month unset.
                int startMinutes = reader.ReadInt32();
                if (startMinutes != 1525252319)
                {
                    DateTime startDate = new DateTime(1601, 1, 1).AddMinutes(startMinutes);
                    ((MonthlyRecurrencePattern)pattern).SetMonth(startDate.Month);
                }
            }
        }
        return pattern;
    }

    /// <summary>
    /// Returns null when the component has no RRULE property, when the rule gives no value, or when
    /// CreatePattern does not handle the frequency. Otherwise it returns the bytes built by
    /// EncodePattern.
    /// </summary>
    internal static byte[] EncodeRule(CalendarComponent component)
    {
        RecurrenceRule rule = component.GetProperty("RRULE") as RecurrenceRule;
        if (rule == null)
        {
            return null;
        }
        RecurrenceRule2 ruleValue = rule.GetFrequency();
        if (ruleValue == null)
        {
            return null;
        }
        RecurrencePattern2 pattern = CreatePattern(ruleValue);
        if (pattern == null)
        {
            return null;
        }
        // The component is reparsed from its text form, so start and end come from the same data
        // the rule belongs to.
        RecurrenceSet recurrenceSet = new RecurrenceSet(component.ToString());
        DateTime start = recurrenceSet.StartDate();
        DateTime end = recurrenceSet.EndDate();
        DateList dates = null;
        // For counted or UNTIL-bounded rules, the end becomes the last date in the expanded list.
        // A null or empty list keeps the value from EndDate.
        if (pattern.GetEndType() == OutlookRecurrenceEndType.EndAfterNOccurrences
            || pattern.GetEndType() == OutlookRecurrenceEndType.EndAfterDate)
        {
            dates = recurrenceSet.ExpandToMax();
            if (dates != null && dates.Count != 0)
            {
                end = dates.GetDate(dates.Count - 1);
            }
        }
        // When the end still equals the first rule's UNTIL date, it is moved one day earlier
        // before encoding.
        if (pattern.GetEndType() == OutlookRecurrenceEndType.EndAfterDate
            && end == recurrenceSet.RRules().GetItem(0).GetUntilDate())
        {
            end = recurrenceSet.RRules().GetItem(0).GetUntilDate().AddDays(-1d);
        }
        // A MinValue end makes EncodePattern write the missing-date marker and a zero time of day.
        if (pattern.GetEndType() == OutlookRecurrenceEndType.NeverEnd)
        {
            end = DateTime.MinValue;
        }
        WeeklyRecurrence2 weekly = pattern as WeeklyRecurrence2;
        // A weekly rule without BYDAY falls back to the start date's weekday alone; a Thursday
        // start, for example, gives only the Thursday flag.
        if (weekly != null && (int)weekly.GetDaysOfWeek() == 0)
        {
            weekly.SetDaysOfWeek(GetDayFlag(start.DayOfWeek));
        }
        return EncodePattern(pattern, start, end);
    }

    /// <summary>
    /// Builds one of four pattern classes from the rule's frequency text and returns null for any
    /// other value or for none. COUNT and INTERVAL report -1 when absent, which here defaults to an
    /// occurrence count of 10 and a period of 1. The calendar type is not set here.
    /// </summary>
    private static RecurrencePattern2 CreatePattern(RecurrenceRule2 rule)
    {
        string frequency = rule.GetFrequency();
        if (frequency == null)
        {
            return null;
        }
        if (frequency == "DAILY")
        {
            DailyRecurrencePattern daily = new DailyRecurrencePattern();
            daily.SetEndType(DetermineEndType(rule));
            daily.SetOccurrenceCount((uint)(rule.GetCount() != -1 ? rule.GetCount() : 10));
            daily.SetPatternType(OutlookRecurrencePatternType.Day);
            daily.set_Period((uint)(rule.GetInterval() != -1 ? rule.GetInterval() : 1));
            daily.SetFirstDayOfWeek(ParseDayOfWeek(rule.GetWeekStart()));
            return daily;
        }
        if (frequency == "WEEKLY")
        {
            WeeklyRecurrence2 weekly = new WeeklyRecurrence2();
            weekly.SetEndType(DetermineEndType(rule));
            weekly.SetOccurrenceCount((uint)(rule.GetCount() != -1 ? rule.GetCount() : 10));
            weekly.SetPatternType(OutlookRecurrencePatternType.Week);
            weekly.set_Period((uint)(rule.GetInterval() != -1 ? rule.GetInterval() : 1));
            weekly.SetFirstDayOfWeek(ParseDayOfWeek(rule.GetWeekStart()));
            weekly.SetDaysOfWeek(GetDayFlags(rule.GetByDay()));
            return weekly;
        }
        // Without BYDAY, monthly and yearly rules become a day-of-month pattern; with BYDAY, they
        // become an nth-weekday pattern.
        if (frequency == "MONTHLY" || frequency == "YEARLY")
        {
            if (rule.GetByDay() == null || rule.GetByDay().Count == 0)
            {
                MonthlyPattern monthly = new MonthlyPattern();
                monthly.SetEndType(DetermineEndType(rule));
                monthly.SetOccurrenceCount((uint)(rule.GetCount() != -1 ? rule.GetCount() : 10));
                monthly.SetPatternType(OutlookRecurrencePatternType.Month);
                if (rule.GetFrequency() == "MONTHLY")
                {
                    monthly.set_Period((uint)(rule.GetInterval() != -1 ? rule.GetInterval() : 1));
                }
                else
                {
                    // Yearly rules are stored as a count of months: INTERVAL=2 gives a period of
                    // 24, and no INTERVAL gives 12.
                    monthly.set_Period((uint)(rule.GetInterval() != -1 ? rule.GetInterval() * 12 : 12));
                }
                monthly.SetFirstDayOfWeek(ParseDayOfWeek(rule.GetWeekStart()));
                // Only the first BYMONTHDAY value is used.
                monthly.SetDayOfMonth(Convert.ToUInt32(rule.GetByMonthDay()[0]));
                return monthly;
            }
            MonthlyRecurrencePattern monthlyNth = new MonthlyRecurrencePattern();
            monthlyNth.SetEndType(DetermineEndType(rule));
            monthlyNth.SetOccurrenceCount((uint)(rule.GetCount() != -1 ? rule.GetCount() : 10));
            monthlyNth.SetPatternType(OutlookRecurrencePatternType.MonthNth);
            if (rule.GetFrequency() == "MONTHLY")
            {
                monthlyNth.set_Period((uint)(rule.GetInterval() != -1 ? rule.GetInterval() : 1));
            }
            else
            {
                monthlyNth.set_Period((uint)(rule.GetInterval() != -1 ? rule.GetInterval() * 12 : 12));
            }
            monthlyNth.SetFirstDayOfWeek(ParseDayOfWeek(rule.GetWeekStart()));
            // The day mask combines every BYDAY entry, but the week of month comes only from the
            // first entry's ordinal.
            monthlyNth.SetDaysOfWeek(GetDayFlags(rule.GetByDay()));
            monthlyNth.SetWeekOfMonth(GetWeekOfMonth(rule.GetByDay()));
            return monthlyNth;
        }
        return null;
    }

    /// <summary>
    /// Writes little-endian fields in the order DecodeRecurrencePattern reads them. The two zero
    /// words after the first day of week are read back as two empty counted date lists, so the
    /// start minutes follow directly for yearly nth patterns.
    /// </summary>
    private static byte[] EncodePattern(RecurrencePattern2 pattern, DateTime start, DateTime end)
    {
        byte[] result;
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((ushort)12292);
            writer.Write((ushort)12292);
            writer.Write((ushort)pattern.GetFrequency());
            writer.Write((ushort)pattern.GetPatternType());
            writer.Write((ushort)pattern.GetCalendarType());
            DateTime baseDate = new DateTime(1601, 1, 1);
            // Only MonthNth patterns whose period is a multiple of 12 store the start here; a
            // period of 24 qualifies, and a period of 6 writes zero.
            if (pattern.GetPatternType() == OutlookRecurrencePatternType.MonthNth && pattern.get_Period() % 12u == 0u)
            {
                writer.Write((uint)(start - baseDate).TotalMinutes);
            }
            else
            {
                writer.Write(0u);
            }
            if (pattern.GetFrequency() == OutlookRecurrenceFrequency.Daily)
            {
                // Mirrors the decoder's division, so a daily period of 2 is written as 2880.
                writer.Write(pattern.get_Period() * 1440u);
            }
            else
            {
                writer.Write(pattern.get_Period());
            }
            writer.Write(0u);
            OutlookRecurrencePatternType patternType = pattern.GetPatternType();
            if (patternType == OutlookRecurrencePatternType.Week)
            {
                // The mask takes one byte plus three zero bytes, filling a four-byte slot; only
                // the low eight bits of the flags survive the cast.
                writer.Write((byte)((WeeklyRecurrence2)pattern).GetDaysOfWeek());
                writer.Write(new byte[3]);
            }
            else if (patternType == OutlookRecurrencePatternType.Month
                || patternType == OutlookRecurrencePatternType.MonthEnd
                || patternType == OutlookRecurrencePatternType.HijriMonth
                || patternType == OutlookRecurrencePatternType.HijriMonthEnd)
            {
                writer.Write(((MonthlyPattern)pattern).GetDayOfMonth());
            }
            else if (patternType == OutlookRecurrencePatternType.MonthNth
                || patternType == OutlookRecurrencePatternType.HijriMonthNth)
            {
                MonthlyRecurrencePattern monthlyNth = (MonthlyRecurrencePattern)pattern;
                writer.Write((byte)monthlyNth.GetDaysOfWeek());
                writer.Write(new byte[3]);
                // The week of month follows the four-byte day mask as its own 32-bit field.
                writer.Write((uint)monthlyNth.GetWeekOfMonth());
            }
            writer.Write((uint)pattern.GetEndType());
            writer.Write(pattern.GetOccurrenceCount());
            writer.Write((uint)pattern.GetFirstDayOfWeek());
            writer.Write(0u);
            writer.Write(0u);
            baseDate = new DateTime(1601, 1, 1);
            // The start is whole minutes from 1601, with the cast dropping fractions; a start at
            // 1601-01-02 00:00 writes 1440.
            if (start != DateTime.MinValue)
            {
                writer.Write((uint)(start - baseDate).TotalMinutes);
            }
            else
            {
                // Written when there is no start or end date; it is the value the decoder treats
                // as missing.
                writer.Write(1525252319u);
            }
            if (end != DateTime.MinValue)
            {
                writer.Write((uint)(end - baseDate).TotalMinutes);
            }
            else
            {
                writer.Write(1525252319u);
            }
            // These literals are ints, so each is written as a 32-bit value.
            writer.Write(12294);
            writer.Write(12297);
            // The next two fields hold minutes past local midnight; a start at 09:30 local time
            // writes 570. ToLocalTime converts a Utc or Unspecified DateTime as if it were UTC.
            baseDate = start.ToLocalTime().Date;
            if (start != DateTime.MinValue)
            {
                writer.Write((uint)(start.ToLocalTime() - baseDate).TotalMinutes);
            }
            else
            {
                writer.Write(0u);
            }
            // A MinValue end, as set for NeverEnd, writes zero instead of a time of day.
            baseDate = end.ToLocalTime().Date;
            if (end != DateTime.MinValue)
            {
                writer.Write((uint)(end.ToLocalTime() - baseDate).TotalMinutes);
            }
            else
            {
                writer.Write(0u);
            }
            // The layout ends with a 16-bit zero and two 32-bit zeros.
            writer.Write((ushort)0);
            writer.Write(0);
            writer.Write(0);
            // Flushing before ToArray makes sure any bytes still buffered in the writer reach the
            // stream.
            writer.Flush();
            result = stream.ToArray();
        }
        return result;
    }

    /// <summary>
    /// Maps the ordinal of the first BYDAY entry to a week-of-month value; an ordinal of 5 or -1
    /// means the last week, and anything else yields None.
    /// </summary>
    private static MeetingResponse GetWeekOfMonth(WeekDayCollection days)
    {
        // CreatePattern calls this only with a non-empty collection, but the guard stops indexing
        // an empty one. For example, 2TU gives Second, while -2TU gives None.
        if (days.Count <= 0)
        {
            return MeetingResponse.None;
        }
        int ordinal = ((RecurrenceDay)days[0]).GetOrdinal();
        if (ordinal == 1)
        {
            return MeetingResponse.First;
        }
        if (ordinal == 2)
        {
            return MeetingResponse.Second;
        }
        if (ordinal == 3)
        {
            return MeetingResponse.Third;
        }
        if (ordinal == 4)
        {
            return MeetingResponse.Fourth;
        }
        if (ordinal == 5 || ordinal == -1)
        {
            return MeetingResponse.Last;
        }
        return MeetingResponse.None;
    }

    /// <summary>
    /// COUNT alone gives EndAfterNOccurrences and UNTIL alone gives EndAfterDate. Neither, or both
    /// together, gives NeverEnd.
    /// </summary>
    private static OutlookRecurrenceEndType DetermineEndType(RecurrenceRule2 rule)
    {
        int count = rule.GetCount();
        DateValue until = rule.GetUntil();
        if (count != -1 && until == null)
        {
            return OutlookRecurrenceEndType.EndAfterNOccurrences;
        }
        if (count == -1 && until != null)
        {
            return OutlookRecurrenceEndType.EndAfterDate;
        }
        return OutlookRecurrenceEndType.NeverEnd;
    }

    /// <summary>
    /// Codes are matched exactly, so a null, lower-case or unknown code, such as a missing WKST,
    /// becomes Monday.
    /// </summary>
    private static DayOfWeek ParseDayOfWeek(string dayCode)
    {
        switch (dayCode)
        {
            case "SU":
                return DayOfWeek.Sunday;
            case "MO":
                return DayOfWeek.Monday;
            case "TU":
                return DayOfWeek.Tuesday;
            case "WE":
                return DayOfWeek.Wednesday;
            case "TH":
                return DayOfWeek.Thursday;
            case "FR":
                return DayOfWeek.Friday;
            case "SA":
                return DayOfWeek.Saturday;
        }
        return DayOfWeek.Monday;
    }

    /// <summary>
    /// The Monday fallback is reached only by values outside the seven defined days.
    /// </summary>
    private static ItemFlags GetDayFlag(DayOfWeek day)
    {
        switch (day)
        {
            case DayOfWeek.Sunday:
                return ItemFlags.Sunday;
            case DayOfWeek.Monday:
                return ItemFlags.Monday;
            case DayOfWeek.Tuesday:
                return ItemFlags.Tuesday;
            case DayOfWeek.Wednesday:
                return ItemFlags.Wednesday;
            case DayOfWeek.Thursday:
                return ItemFlags.Thursday;
            case DayOfWeek.Friday:
                return ItemFlags.Friday;
            case DayOfWeek.Saturday:
                return ItemFlags.Saturday;
        }
        return ItemFlags.Monday;
    }

    /// <summary>
    /// Only the day code counts, not any ordinal. Repeated days OR into the same flag, unknown
    /// codes add nothing, and an empty collection yields 0.
    /// </summary>
    private static ItemFlags GetDayFlags(WeekDayCollection days)
    {
        ItemFlags flags = (ItemFlags)0;
        foreach (RecurrenceDay day in days)
        {
            if (day.GetDayCode() == "SU")
            {
                flags |= ItemFlags.Sunday;
            }
            else if (day.GetDayCode() == "MO")
            {
                flags |= ItemFlags.Monday;
            }
            else if (day.GetDayCode() == "TU")
            {
                flags |= ItemFlags.Tuesday;
            }
            else if (day.GetDayCode() == "WE")
            {
                flags |= ItemFlags.Wednesday;
            }
            else if (day.GetDayCode() == "TH")
            {
                flags |= ItemFlags.Thursday;
            }
            else if (day.GetDayCode() == "FR")
            {
                flags |= ItemFlags.Friday;
            }
            else if (day.GetDayCode() == "SA")
            {
                flags |= ItemFlags.Saturday;
            }
        }
        return flags;
    }
}
