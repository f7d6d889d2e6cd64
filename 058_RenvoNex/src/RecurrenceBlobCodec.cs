/*
 * Converts between a binary recurrence blob and the library's recurrence pattern objects in both
 * directions. ReadRecurrencePattern parses a blob into a RecurrencePatternBase subclass.
 * BuildRecurrenceBlob goes the other way: it maps a CalendarEvent2's RRULE onto a pattern through
 * CreateRecurrencePattern, takes start and end dates from a RecurrenceSet of the event, and hands
 * all three to WriteRecurrencePattern. Reader and writer use the same field order: two version
 * words, frequency, pattern type, calendar type, a minute value, period, a reserved word,
 * pattern-specific fields, end type, count and first day of week. The remaining helpers turn RRULE
 * day codes and offsets into day flags, positions and end types.
 */
using System;
using System.Linq;
#region using template
using RenvoNex;
#endregion

static internal class RecurrenceBlobCodec
{
    /// <summary>
    /// Converts Outlook recurrence pattern to an instance of RecurrencePattern.
    /// </summary>
    ///<returns>An instance of RecurrencePattern.</returns>
    internal static RecurrencePatternBase ReadRecurrencePattern(byte[] A_0)
    {
        // The thrown exception names "recurrencePattern" rather than A_0.
        if (A_0 == null)
            throw new ArgumentNullException("recurrencePattern");
        RecurrencePatternBase result = null;

        // Disposing the reader also disposes the MemoryStream it wraps, so nothing outlives the
        // call.
        using (System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(A_0)))
        {
            // Let's skip some data
            reader.ReadBytes(4);

            // Frequency and pattern type are read before the object exists, because together they
            // decide which subclass holds the rest of the fields.
            RenvoNex.Outlook.OutlookRecurrenceFrequency frequency = (RenvoNex.Outlook.OutlookRecurrenceFrequency)reader.ReadUInt16();
            RenvoNex.Outlook.OutlookRecurrencePatternType patternType = (RenvoNex.Outlook.OutlookRecurrencePatternType)reader.ReadUInt16();
            switch (frequency)
            {
                case RenvoNex.Outlook.OutlookRecurrenceFrequency.Daily:
                    // A Daily frequency paired with a Week pattern type is treated as a weekly
                    // pattern, so the later period and pattern-specific reads follow the weekly
                    // layout.
                    if (patternType == RenvoNex.Outlook.OutlookRecurrencePatternType.Week)
                        result = new WeeklyRecurrencePattern();
                    else
                        result = new DailyRecurrencePattern();
                    break;
                case RenvoNex.Outlook.OutlookRecurrenceFrequency.Weekly:
                    result = new WeeklyRecurrencePattern();
                    break;
                case RenvoNex.Outlook.OutlookRecurrenceFrequency.Monthly:
                case RenvoNex.Outlook.OutlookRecurrenceFrequency.Yearly:
                    // Nth-style pattern types, plain or Hijri, need a day mask and a position, so
                    // they get MonthlyRecurrencePattern2; every other monthly or yearly type gets
                    // MonthlyRecurrencePattern.
                    if (patternType == RenvoNex.Outlook.OutlookRecurrencePatternType.MonthNth
                        || patternType == RenvoNex.Outlook.OutlookRecurrencePatternType.HijriMonthNth)
                        result = new MonthlyRecurrencePattern2();
                    else
                        result = new MonthlyRecurrencePattern();
                    break;
                default:
                    // Any frequency outside the four handled values stops parsing here, before any
                    // field is assigned.
                    throw new ArgumentOutOfRangeException();
            }

            result.PatternType = patternType;
            result.CalendarType = (RenvoNex.Outlook.OutlookRecurrenceCalendarType)reader.ReadUInt16();

            // Another group of unnecessary data
            reader.ReadBytes(4);

            // Daily periods are stored in minutes, so dividing by 1440 gives days. For example,
            // 2880 becomes 2, which reverses the multiplication in WriteRecurrencePattern.
            uint period;
            if (frequency == RenvoNex.Outlook.OutlookRecurrenceFrequency.Daily
                && patternType != RenvoNex.Outlook.OutlookRecurrencePatternType.Week)
                period = reader.ReadUInt32() / 1440u;
            else
                period = reader.ReadUInt32();
            result.Period = period;

            // Unnecessary data
            reader.ReadBytes(4);

            // The subclass consumes its own pattern-specific bytes, which leaves the stream
            // positioned at the end-type field that follows.
            result.ReadPatternTypeSpecific(reader);
            result.EndType = (RenvoNex.Outlook.OutlookRecurrenceEndType)reader.ReadUInt32();
            // A raw value of 0xFFFFFFFF becomes -1 after the cast, and it is normalised to
            // NeverEnd.
            if ((int)result.EndType == -1)
                result.EndType = RenvoNex.Outlook.OutlookRecurrenceEndType.NeverEnd;

            // Number of occurrences
            if (result.EndType == RenvoNex.Outlook.OutlookRecurrenceEndType.EndAfterNOccurrences)
                result.OccurrenceCount = reader.ReadUInt32();
            else
                reader.ReadUInt32();

            result.FirstDayOfWeek = (DayOfWeek)((int)reader.ReadUInt32());

            // The month is recovered only for yearly Nth patterns, because only those need a month
            // to say which one they recur in.
            if (result is MonthlyRecurrencePattern2 && result.Frequency == RenvoNex.Outlook.OutlookRecurrenceFrequency.Yearly)
            {
                // Number of exceptions
                int exceptionCount = reader.ReadInt32();
                // Each count is a number of four-byte dates, so these bytes are skipped without
                // being parsed.
                reader.ReadBytes(exceptionCount * 4);

                // Number of modified or removed exceptions
                exceptionCount = reader.ReadInt32();
                // Blobs produced by WriteRecurrencePattern carry zero for both counts, so no bytes
                // are skipped and the next read lands on the start-date minutes.
                reader.ReadBytes(exceptionCount * 4);

                // This value is the start date, counted in minutes from 1601-01-01, and only its
                // month is kept. For example, 1440 minutes gives 1601-01-02, which is month 1.
                Int32 minutes = reader.ReadInt32();
                DateTime startDt = new DateTime(1601, 1, 1);
                // 1525252319 is the same placeholder that the writer emits when no date is
                // present; in that case Month stays unset.
                if (minutes != 1525252319)
                {
                    DateTime resultDt = startDt.AddMinutes(minutes);
                    ((MonthlyRecurrencePattern2)result).Month = resultDt.Month;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Converts the RRULE property of a calendar event to an Outlook recurrence pattern.
    /// </summary>
    /// <returns>Byte array containing Outlook RecurrencePattern.</returns>
    internal static Byte[] BuildRecurrenceBlob(CalendarEvent2 A_0)
    {
        // A missing RRULE, a null rule value or an unsupported frequency each make the method
        // return null instead of a blob.
        RRuleProperty recurPatternProp = A_0.GetProperty("RRULE") as RRuleProperty;

        if (recurPatternProp == null)
            return null;

        RecurrenceRule2 recurrence = recurPatternProp.Value;

        if (recurrence == null)
            return null;

        RecurrencePatternBase recurrencePattern = CreateRecurrencePattern(recurrence);

        if (recurrencePattern == null)
            return null;

        // The date range is computed from the event's string form, not from the pattern object
        // just built.
        RecurrenceSet recurrenceRange = new RecurrenceSet(A_0.ToString());

        System.DateTime recurrenceStartDate = recurrenceRange.StartDate;

        System.DateTime recurrenceEndDate = recurrenceRange.EndDate;

        // For count-based or until-based endings, the end date becomes the last generated
        // occurrence, so the written end date matches the last actual instance. If no occurrences
        // are produced, the RecurrenceSet's own EndDate is kept.
        if (recurrencePattern.EndType == RenvoNex.Outlook.OutlookRecurrenceEndType.EndAfterNOccurrences
            || recurrencePattern.EndType == RenvoNex.Outlook.OutlookRecurrenceEndType.EndAfterDate)
        {
            DateTimeList occurrences = recurrenceRange.GetOccurrences();
            if (occurrences != null && occurrences.Count != 0)
                recurrenceEndDate = occurrences.GetAt(occurrences.Count - 1);
        }

        // DateTime.MinValue makes the writer emit the 1525252319 placeholder in place of an end
        // date.
        if (recurrencePattern.EndType == RenvoNex.Outlook.OutlookRecurrenceEndType.NeverEnd)
            recurrenceEndDate = DateTime.MinValue;

        WeeklyRecurrencePattern weeklyRecurrence = recurrencePattern as WeeklyRecurrencePattern;
        // A weekly rule with no BYDAY days yields an empty mask, so the weekday of the start date
        // is used instead; the written day byte is therefore never zero for that case.
        if (weeklyRecurrence != null && weeklyRecurrence.get_DayOfWeek() == 0)
            weeklyRecurrence.SetDayOfWeek(ToOutlookDayOfWeek(recurrenceStartDate.DayOfWeek));

        return WriteRecurrencePattern(recurrencePattern, recurrenceStartDate, recurrenceEndDate);
    }

    /// <summary>
    /// Maps the RRULE frequency onto a pattern subclass. An Interval of -1 means it is absent and
    /// defaults to 1. A Count of -1 means absent and becomes 10, a value that is written to the
    /// blob even when the end type is not count-based. Unknown frequencies return null.
    /// </summary>
    private static RecurrencePatternBase CreateRecurrencePattern(RecurrenceRule2 A_0)
    {
        switch (A_0.Frequency)
        {
            case "DAILY":
                var dailyRecurrence = new DailyRecurrencePattern();

                dailyRecurrence.EndType = GetEndType(A_0);

                dailyRecurrence.OccurrenceCount = (uint)(A_0.Count == -1 ? 10 : A_0.Count);
                dailyRecurrence.PatternType = RenvoNex.Outlook.OutlookRecurrencePatternType.Day;

                dailyRecurrence.Period = (uint)(A_0.Interval == -1 ? 1 : A_0.Interval);

                dailyRecurrence.FirstDayOfWeek = ParseDayOfWeek(A_0.WeekStart);

                return dailyRecurrence;

            case "WEEKLY":
                var weeklyRecurrence = new WeeklyRecurrencePattern();

                weeklyRecurrence.EndType = GetEndType(A_0);

                weeklyRecurrence.OccurrenceCount = (uint)(A_0.Count == -1 ? 10 : A_0.Count);
                weeklyRecurrence.PatternType = RenvoNex.Outlook.OutlookRecurrencePatternType.Week;

                weeklyRecurrence.Period = (uint)(A_0.Interval == -1 ? 1 : A_0.Interval);

                weeklyRecurrence.FirstDayOfWeek = ParseDayOfWeek(A_0.WeekStart);

                weeklyRecurrence.SetDayOfWeek(ToOutlookDaysOfWeek(A_0.ByDay));
                return weeklyRecurrence;

            case "MONTHLY":
            case "YEARLY":
                // A BYDAY list selects the Nth form, such as the second Tuesday. Without one, the
                // day-of-month form is used.
                if (A_0.ByDay != null && A_0.ByDay.Count > 0)
                {
                    var monthlyNthRecurrence = new MonthlyRecurrencePattern2();

                    monthlyNthRecurrence.EndType = GetEndType(A_0);

                    monthlyNthRecurrence.OccurrenceCount = (uint)(A_0.Count == -1 ? 10 : A_0.Count);
                    monthlyNthRecurrence.PatternType = RenvoNex.Outlook.OutlookRecurrencePatternType.MonthNth;

                    // Yearly rules are expressed as a period in months. For example, YEARLY with
                    // Interval 2 becomes 24, and YEARLY with no interval becomes 12.
                    // WriteRecurrencePattern checks for a multiple of 12 to spot this case.
                    if (A_0.Frequency == "MONTHLY")
                        monthlyNthRecurrence.Period = (uint)(A_0.Interval == -1 ? 1 : A_0.Interval);
                    else
                        monthlyNthRecurrence.Period = (uint)(A_0.Interval == -1 ? 1 : A_0.Interval) * 12;

                    monthlyNthRecurrence.FirstDayOfWeek = ParseDayOfWeek(A_0.WeekStart);

                    monthlyNthRecurrence.DaysOfWeek = ToOutlookDaysOfWeek(A_0.ByDay);

                    // The position comes only from the offset of the first BYDAY entry, while the
                    // day mask combines all entries.
                    monthlyNthRecurrence.Position = GetDayPosition(A_0.ByDay);
                    return monthlyNthRecurrence;
                }
                else
                {
                    var monthlyRecurrence = new MonthlyRecurrencePattern();

                    monthlyRecurrence.EndType = GetEndType(A_0);

                    monthlyRecurrence.OccurrenceCount = (uint)(A_0.Count == -1 ? 10 : A_0.Count);
                    monthlyRecurrence.PatternType = RenvoNex.Outlook.OutlookRecurrencePatternType.Month;

                    if (A_0.Frequency == "MONTHLY")
                        monthlyRecurrence.Period = (uint)(A_0.Interval == -1 ? 1 : A_0.Interval);
                    else
                        monthlyRecurrence.Period = (uint)(A_0.Interval == -1 ? 1 : A_0.Interval) * 12;

                    monthlyRecurrence.FirstDayOfWeek = ParseDayOfWeek(A_0.WeekStart);

                    // The first BYMONTHDAY entry becomes the Ordinal and is written as the
                    // pattern-specific uint.
                    monthlyRecurrence.Ordinal = System.Convert.ToUInt32(A_0.ByMonthDay[0]);
                    return monthlyRecurrence;
                }
        }

        return null;
    }

    /// <summary>
    /// Writes a recurrence pattern in the Outlook binary format.
    /// </summary>
    ///<returns>OutlookRecurrencePattern byte array.</returns>
    private static Byte[] WriteRecurrencePattern(RecurrencePatternBase A_0, DateTime A_1, DateTime A_2)
    {
        // The BinaryWriter is not disposed separately. Flush is called before ToArray, and the
        // using block releases the stream.
        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
        {
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(ms);
            // Reader version
            writer.Write((ushort)0x3004);

            // Writer version
            writer.Write((ushort)0x3004);

            writer.Write((ushort)A_0.Frequency);
            writer.Write((ushort)A_0.PatternType);
            writer.Write((ushort)A_0.CalendarType);

            System.DateTime start = new DateTime(1601, 1, 1);

            // Only yearly Nth patterns, whose period is a multiple of 12, get the start date here,
            // in minutes since 1601-01-01. All other patterns get zero, and the reader skips these
            // four bytes anyway.
            if (A_0.PatternType == RenvoNex.Outlook.OutlookRecurrencePatternType.MonthNth && A_0.Period % 12u == 0u)
            {
                var minutes_timespan = (A_1 - start);
                UInt32 minutes = (UInt32)minutes_timespan.TotalMinutes;

                writer.Write((UInt32)minutes);
            }
            else
                writer.Write(0u);

            // Daily periods are multiplied out to minutes. For example, a period of 3 becomes
            // 4320.
            if (A_0.Frequency == RenvoNex.Outlook.OutlookRecurrenceFrequency.Daily)
                writer.Write(A_0.Period * (60 * 24u));
            else
                writer.Write(A_0.Period);

            // Unnecessary data
            writer.Write(0u);

            switch (A_0.PatternType)
            {
                case RenvoNex.Outlook.OutlookRecurrencePatternType.Week:
                    // The day mask is a single byte, padded with three zero bytes to a four-byte
                    // field.
                    writer.Write((byte)((WeeklyRecurrencePattern)A_0).get_DayOfWeek());
                    writer.Write(new byte[3] { 0, 0, 0 });
                    break;
                case RenvoNex.Outlook.OutlookRecurrencePatternType.Month:
                case RenvoNex.Outlook.OutlookRecurrencePatternType.MonthEnd:
                case RenvoNex.Outlook.OutlookRecurrencePatternType.HijriMonth:
                case RenvoNex.Outlook.OutlookRecurrencePatternType.HijriMonthEnd:
                    // Ordinal is written as a uint, four bytes, matching the width of the weekly
                    // mask plus padding.
                    writer.Write(((MonthlyRecurrencePattern)A_0).Ordinal);
                    break;
                case RenvoNex.Outlook.OutlookRecurrencePatternType.MonthNth:
                case RenvoNex.Outlook.OutlookRecurrencePatternType.HijriMonthNth:
                    writer.Write((byte)((MonthlyRecurrencePattern2)A_0).DaysOfWeek);
                    writer.Write(new byte[3] { 0, 0, 0 });
                    // The Nth layout is eight bytes: the day mask, three bytes of padding, then
                    // the position as a uint.
                    writer.Write((uint)((MonthlyRecurrencePattern2)A_0).Position);
                    break;
            }

            writer.Write((uint)A_0.EndType);
            // OccurrenceCount is written for every end type, which keeps the layout fixed.
            writer.Write(A_0.OccurrenceCount);
            writer.Write((uint)A_0.FirstDayOfWeek);

            // Unnecessary data
            writer.Write(0u);
            // These two zeros are the counts that ReadRecurrencePattern reads as exception lists,
            // so each list is empty.
            writer.Write(0u);

            start = new DateTime(1601, 1, 1);
            // Start and end dates are written as whole minutes since 1601-01-01, truncated by the
            // uint cast. DateTime.MinValue stands for "no date" and becomes the 1525252319
            // placeholder.
            if (A_1 != DateTime.MinValue)
            {
                var minutes_timespan = (A_1 - start);
                UInt32 minutes = (UInt32)minutes_timespan.TotalMinutes;

                writer.Write((UInt32)minutes);
            }
            else
                writer.Write(1525252319u);

            if (A_2 != DateTime.MinValue)
            {
                var minutes_timespan = (A_2 - start);
                UInt32 minutes = (UInt32)minutes_timespan.TotalMinutes;

                writer.Write((UInt32)minutes);
            }
            else
                writer.Write(1525252319u);

            // Reader version 2
            writer.Write(12294);

            // Writer version 2
            writer.Write(12297);

            // The next two values are minutes since local midnight of the start and end times. For
            // example, a start of 09:30 local time gives 570.
            start = A_1.ToLocalTime().Date;
            if (A_1 != DateTime.MinValue)
            {
                var minutes_timespan = (A_1.ToLocalTime() - start);
                UInt32 minutes = (UInt32)minutes_timespan.TotalMinutes;

                writer.Write((UInt32)minutes);
            }
            else
                writer.Write(0u);

            start = A_2.ToLocalTime().Date;
            if (A_2 != DateTime.MinValue)
            {
                var minutes_timespan = (A_2.ToLocalTime() - start);
                UInt32 minutes = (UInt32)minutes_timespan.TotalMinutes;

                writer.Write((UInt32)minutes);
            }
            else
                writer.Write(0u);

            // Unnecessary data
            writer.Write((UInt16)0);
            // These int zeros add four bytes each after the two-byte zero above.
            writer.Write(0);
            writer.Write(0);

            writer.Flush();

            return ms.ToArray();
        }
    }

    /// <summary>
    /// Maps the offset of the first BYDAY entry to a position: 1 to 4 map directly, and both 5 and
    /// -1 mean Last. For example, 2TU gives Second. An empty list or any other offset returns 0.
    /// </summary>
    private static RenvoNex.Implementation.Parsing.Calendar.DayPosition GetDayPosition(ByDayList A_0)
    {
        if (A_0.Count > 0)
        {
            var day = (ByDayEntry)A_0[0];
            switch (day.Offset)
            {
                case 1:
                    return RenvoNex.Implementation.Parsing.Calendar.DayPosition.First;
                case 2:
                    return RenvoNex.Implementation.Parsing.Calendar.DayPosition.Second;
                case 3:
                    return RenvoNex.Implementation.Parsing.Calendar.DayPosition.Third;
                case 4:
                    return RenvoNex.Implementation.Parsing.Calendar.DayPosition.Fourth;
                case 5:
                case -1:
                    return RenvoNex.Implementation.Parsing.Calendar.DayPosition.Last;
            }
        }

        return 0;
    }

    /// <summary>
    /// A Count of -1 means no count. Then a non-null Until gives EndAfterDate and a null Until
    /// gives NeverEnd. A count with no Until gives EndAfterNOccurrences.
    /// </summary>
    private static RenvoNex.Outlook.OutlookRecurrenceEndType GetEndType(RecurrenceRule2 A_0)
    {
        int occurrences = A_0.Count;
        EndCondition until = A_0.Until;

        if (occurrences == -1)
        {
            if (ObjectComparer.NotEqual(until, null))
                return RenvoNex.Outlook.OutlookRecurrenceEndType.EndAfterDate;
            else
                return RenvoNex.Outlook.OutlookRecurrenceEndType.NeverEnd;
        }
        else
        {
            if (ObjectComparer.AreEqual(until, null))
                return RenvoNex.Outlook.OutlookRecurrenceEndType.EndAfterNOccurrences;
            else
                return RenvoNex.Outlook.OutlookRecurrenceEndType.NeverEnd;
        }
    }

    /// <summary>
    /// Maps an RRULE two-letter day code to System.DayOfWeek. Null and unrecognised codes both fall
    /// back to Monday.
    /// </summary>
    private static System.DayOfWeek ParseDayOfWeek(System.String A_0)
    {
        System.String dayOfWeek = A_0;
        if (dayOfWeek == null)
            return System.DayOfWeek.Monday;

        switch (dayOfWeek)
        {
            case "SU":
                return System.DayOfWeek.Sunday;
            case "MO":
                return System.DayOfWeek.Monday;
            case "TU":
                return System.DayOfWeek.Tuesday;
            case "WE":
                return System.DayOfWeek.Wednesday;
            case "TH":
                return System.DayOfWeek.Thursday;
            case "FR":
                return System.DayOfWeek.Friday;
            case "SA":
                return System.DayOfWeek.Saturday;
        }

        return System.DayOfWeek.Monday;
    }

    /// <summary>
    /// Maps one System.DayOfWeek to its single day flag. The Monday fallback is reached only by
    /// values outside the seven defined days.
    /// </summary>
    private static RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek ToOutlookDayOfWeek(System.DayOfWeek A_0)
    {
        switch (A_0)
        {
            case System.DayOfWeek.Sunday:
                return RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Sunday;
            case System.DayOfWeek.Monday:
                return RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Monday;
            case System.DayOfWeek.Tuesday:
                return RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Tuesday;
            case System.DayOfWeek.Wednesday:
                return RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Wednesday;
            case System.DayOfWeek.Thursday:
                return RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Thursday;
            case System.DayOfWeek.Friday:
                return RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Friday;
            case System.DayOfWeek.Saturday:
                return RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Saturday;
        }

        return RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Monday;
    }

    /// <summary>
    /// Combines every BYDAY code into one flag mask. For example, MO and WE give Monday |
    /// Wednesday, ignoring any offsets. Unknown codes add nothing, and an empty list yields 0.
    /// </summary>
    private static RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek ToOutlookDaysOfWeek(ByDayList A_0)
    {
        RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek outlookDay = 0;
        foreach (ByDayEntry day in A_0)
            switch (day.Day)
            {
                case "SU":
                    outlookDay |= RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Sunday;
                    break;
                case "MO":
                    outlookDay |= RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Monday;
                    break;
                case "TU":
                    outlookDay |= RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Tuesday;
                    break;
                case "WE":
                    outlookDay |= RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Wednesday;
                    break;
                case "TH":
                    outlookDay |= RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Thursday;
                    break;
                case "FR":
                    outlookDay |= RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Friday;
                    break;
                case "SA":
                    outlookDay |= RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Saturday;
                    break;
            }

        return outlookDay;
    }
}
