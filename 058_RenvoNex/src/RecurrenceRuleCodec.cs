/*
 * Converts recurrence data in two directions: it decodes the binary recurrence blob stored on an
 * appointment into a pattern object, and it encodes an event's RRULE into that blob. Decoding
 * reads the header, picks a pattern class from the frequency and pattern type, and then fills in
 * the period, type-specific data, end type, occurrence count and first day of week. Encoding runs
 * from ConvertRecurrenceToBytes to the rule-based GetRecurrencePattern, which builds the object,
 * and then to the byte-writing overload once start and end dates are known. The blob has no field
 * tags, so the write order must match the read order field for field. Nothing is cached between
 * calls.
 */
using System;
using System.IO;
using RenvoNex.Outlook;

/// <summary>
/// All members are static and keep no shared state, so calls may be made in any order.
/// </summary>
internal static class RecurrenceRuleCodec
{
    #region Methods.Internal

    /// <summary>
    /// Creates a pattern object that represents the recurrence information on an appointment item.
    /// </summary>
    /// <param name="recurrencePattern">The recurrence pattern data obtained from the PidLidAppointmentRecur property.</param>
    /// <returns>Recurrence pattern object</returns>
    internal static RecurrencePatternBase DecodeRecurrenceRule(byte[] recurrencePattern)
    {
        if (null == recurrencePattern)
        {
            throw new ArgumentNullException("recurrencePattern");
        }
        else
        {
            RecurrencePatternBase retVal = null;

            // Fields are read strictly in the order the writer emits them; if a blob is too short,
            // the fixed-size ReadUInt16 and ReadUInt32 calls throw EndOfStreamException.
            using (BinaryReader reader = new BinaryReader(new MemoryStream(recurrencePattern)))
            {
                // The writer puts 0x3004 in both of these words, and nothing here checks them.
                reader.ReadBytes(4); // ReaderVersion, WriterVersion

                OutlookRecurrenceFrequency outlookRecurrenceFrequency = (OutlookRecurrenceFrequency)reader.ReadUInt16();

                OutlookRecurrencePatternType outlookRecurrencePatternType = (OutlookRecurrencePatternType)reader.ReadUInt16();

                // A Daily frequency with a Week pattern type becomes a weekly object. Monthly or
                // Yearly with an Nth pattern type becomes RecurrencePattern4, and any other
                // Monthly or Yearly type becomes MonthlyRecurrencePattern. An unknown frequency
                // throws before anything further is read.
                switch (outlookRecurrenceFrequency)
                {
                    case OutlookRecurrenceFrequency.Daily:
                        if (outlookRecurrencePatternType == OutlookRecurrencePatternType.Week)
                        {
                            retVal = new WeeklyRecurrencePattern();
                        }
                        else
                        {
                            retVal = new DailyPattern();
                        }
                        break;

                    case OutlookRecurrenceFrequency.Weekly:
                        retVal = new WeeklyRecurrencePattern();
                        break;

                    case OutlookRecurrenceFrequency.Monthly:
                    case OutlookRecurrenceFrequency.Yearly:
                        switch (outlookRecurrencePatternType)
                        {
                            case OutlookRecurrencePatternType.MonthNth:
                            case OutlookRecurrencePatternType.HijriMonthNth:
                                retVal = new RecurrencePattern4();
                                break;

                            default:
                                retVal = new MonthlyRecurrencePattern();
                                break;
                        }
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // The pattern type comes from the blob, not from the chosen class, so a
                // MonthlyRecurrencePattern can carry Month, MonthEnd or a Hijri variant.
                retVal.SetPatternType(outlookRecurrencePatternType);
                retVal.SetCalendarType((OutlookRecurrenceCalendarType)(int)reader.ReadUInt16()); // CalendarType
                // The writer fills FirstDateTime only for MonthNth patterns whose period is a
                // multiple of 12; otherwise it is zero.
                reader.ReadBytes(4); // FirstDateTime

                uint period;

                if (outlookRecurrenceFrequency == OutlookRecurrenceFrequency.Daily
                    && outlookRecurrencePatternType != OutlookRecurrencePatternType.Week)
                {
                    // Daily periods are stored in minutes, so 2880 on disk becomes a period of 2
                    // days. The writer multiplies by 1440 to match; a weekday series keeps weeks.
                    period = reader.ReadUInt32() / 1440;
                }
                else
                {
                    period = reader.ReadUInt32();
                }

                retVal.Period = period;
                reader.ReadBytes(4); // SlidingFlag
                // This call must consume exactly the bytes the writer emits for the pattern type:
                // 4 for Week, 8 for MonthNth, none for Day. Otherwise every later field is read
                // from the wrong offset.
                retVal.ReadPatternTypeSpecific(reader);
                retVal.SetEndType((OutlookRecurrenceEndType)reader.ReadUInt32());

                // An end type stored as 0xFFFFFFFF turns into -1 when cast through int, and it is
                // treated as NeverEnd.
                if ((int)retVal.GetEndType() == -1)
                {
                    retVal.SetEndType(OutlookRecurrenceEndType.NeverEnd);
                }

                if (retVal.GetEndType() == OutlookRecurrenceEndType.EndAfterNOccurrences)
                {
                    retVal.SetOccurrenceCount(reader.ReadUInt32());
                }
                else
                {
                    // The occurrence-count field is always present, so it is still read here to
                    // keep the stream position aligned. The encoder stores a default of 10 in it
                    // when no COUNT exists.
                    reader.ReadUInt32();
                }

                retVal.SetFirstDayOfWeek((DayOfWeek)reader.ReadUInt32());

                if (retVal is RecurrencePattern4 && retVal.GetFrequency() == OutlookRecurrenceFrequency.Yearly)
                {
                    // The writer puts two zero uints here, so each is read as the zero length of
                    // an empty block before the start date.
                    int length = reader.ReadInt32();
                    reader.ReadBytes(length);
                    length = reader.ReadInt32();
                    reader.ReadBytes(length);

                    int startDate = reader.ReadInt32();
                    DateTime creationTime = new DateTime(1601, 01, 01); // 16010101

                    if (startDate != 1525252319)
                    {
                        DateTime firstDateTime = creationTime.AddMinutes(startDate);
                        ((RecurrencePattern4)retVal).OccurrenceCount = firstDateTime.Month;
                    }
                }
            }

            return retVal;
        }
    }

    /// <summary>
    /// Builds the recurrence pattern bytes from the recurrence rule of an event.
    /// </summary>
    /// <param name="component">Event holding the RRULE property</param>
    /// <returns>Recurrence pattern</returns>
    internal static byte[] ConvertRecurrenceToBytes(EventComponent component)
    {
        // The as-cast yields null when the found property is not a RecurrenceRuleProperty, so a
        // missing or differently typed RRULE returns null rather than throwing.
        RecurrenceRuleProperty property = component.FindProperty("RRULE") as RecurrenceRuleProperty;

        if (null == property)
        {
            return null;
        }

        RecurrenceRule3 rule = property.Recurrence;

        if (null == rule)
        {
            return null;
        }

        // Null comes back for any frequency other than DAILY, WEEKLY, MONTHLY or YEARLY, so
        // callers must handle a null blob.
        RecurrencePatternBase rp = GetRecurrencePattern(rule);

        if (null == rp)
        {
            return null;
        }

        // The start and end dates come from a RecurrencePattern3 built over the event's text, not
        // from the rule object.
        RecurrencePattern3 pattern = new RecurrencePattern3(component.ToString());
        DateTime firstDateTime = pattern.StartDate();
        DateTime endDate = pattern.EndDate();

        if (rp.GetEndType() == OutlookRecurrenceEndType.EndAfterNOccurrences || rp.GetEndType() == OutlookRecurrenceEndType.EndAfterDate)
        {
            DateTimeList occurrences = pattern.GetOccurrences();

            // For counted or dated series, the end date becomes the last entry of the occurrence
            // list. If the list is null or empty, the end date from the pattern is kept.
            if (null != occurrences && occurrences.Count != 0)
            {
                endDate = occurrences.GetDate(occurrences.Count - 1);
            }
        }

        if (rp.GetEndType() == OutlookRecurrenceEndType.NeverEnd)
        {
            // MinValue makes the writer emit its fixed marker instead of a minute count for the
            // end date.
            endDate = DateTime.MinValue;
        }

        // A WEEKLY rule without BYDAY gets only the weekday of its first occurrence. For example,
        // a series starting on a Thursday is written with just the Thursday flag.
        if (rp is WeeklyRecurrencePattern && ((WeeklyRecurrencePattern)rp).DaysOfWeek == 0)
        {
            ((WeeklyRecurrencePattern)rp).DaysOfWeek = GetRpWeekDay(firstDateTime.DayOfWeek);
        }

        return GetRecurrencePattern(rp, firstDateTime, endDate);
    }

    /// <summary>
    /// Creates a recurrence pattern object (ICalendar-like).
    /// </summary>
    /// <param name="rule">Recurrence rule</param>
    /// <returns>Recurrence pattern object</returns>
    private static RecurrencePatternBase GetRecurrencePattern(RecurrenceRule3 rule)
    {
        string frequency = rule.Frequency;

        // Matching is exact and case-sensitive, so "daily" or "HOURLY" reaches the default branch
        // and yields null.
        switch (frequency)
        {
            case "DAILY":
                DailyPattern rpd = new DailyPattern();
                rpd.SetEndType(GetRpEndType(rule));
                // A Count of -1 means COUNT is absent. Then 10 is stored, but the end type is not
                // EndAfterNOccurrences, so the decoder discards that number.
                rpd.SetOccurrenceCount((uint)(rule.Count != -1 ? rule.Count : 10));
                rpd.SetPatternType(OutlookRecurrencePatternType.Day);
                // An Interval of -1 means INTERVAL is absent, which gives a period of 1.
                rpd.Period = (uint)(rule.Interval != -1 ? rule.Interval : 1);
                rpd.SetFirstDayOfWeek(GetRpWeekDay(rule.WeekStart));
                return rpd;

            case "WEEKLY":
                WeeklyRecurrencePattern rpw = new WeeklyRecurrencePattern();
                rpw.SetEndType(GetRpEndType(rule));
                rpw.SetOccurrenceCount((uint)(rule.Count != -1 ? rule.Count : 10));
                rpw.SetPatternType(OutlookRecurrencePatternType.Week);
                rpw.Period = (uint)(rule.Interval != -1 ? rule.Interval : 1);
                rpw.SetFirstDayOfWeek(GetRpWeekDay(rule.WeekStart));
                rpw.DaysOfWeek = GetRpWeekDay(rule.ByDay);
                return rpw;

            case "MONTHLY":
            case "YEARLY":
                // A non-empty BYDAY selects an Nth-weekday pattern; otherwise the day-of-month
                // form below is used.
                if (null != rule.ByDay && rule.ByDay.Count != 0) // MonthNth
                {
                    RecurrencePattern4 rpmn = new RecurrencePattern4();
                    rpmn.SetEndType(GetRpEndType(rule));
                    rpmn.SetOccurrenceCount((uint)(rule.Count != -1 ? rule.Count : 10));
                    rpmn.SetPatternType(OutlookRecurrencePatternType.MonthNth);

                    if (frequency == "MONTHLY")
                    {
                        rpmn.Period = (uint)(rule.Interval != -1 ? rule.Interval : 1);
                    }
                    else
                    {
                        // Yearly periods are counted in months, so INTERVAL=2 gives 24 and an
                        // absent interval gives 12. The writer relies on Period % 12 == 0 to
                        // decide whether to write FirstDateTime.
                        rpmn.Period = (uint)(rule.Interval != -1 ? rule.Interval * 12 : 12);
                    }

                    rpmn.SetFirstDayOfWeek(GetRpWeekDay(rule.WeekStart));
                    // Flags hold the bitmask of every BYDAY weekday, but the week number is taken
                    // only from the first BYDAY entry.
                    rpmn.Flags = GetRpWeekDay(rule.ByDay);
                    rpmn.WeekOfMonthValue = GetRpNthWeek(rule.ByDay);
                    return rpmn;
                }
                else
                {
                    MonthlyRecurrencePattern rpm = new MonthlyRecurrencePattern();
                    rpm.SetEndType(GetRpEndType(rule));
                    rpm.SetOccurrenceCount((uint)(rule.Count != -1 ? rule.Count : 10));
                    rpm.SetPatternType(OutlookRecurrencePatternType.Month);

                    if (frequency == "MONTHLY")
                    {
                        rpm.Period = (uint)(rule.Interval != -1 ? rule.Interval : 1);
                    }
                    else
                    {
                        rpm.Period = (uint)(rule.Interval != -1 ? rule.Interval * 12 : 12);
                    }

                    rpm.SetFirstDayOfWeek(GetRpWeekDay(rule.WeekStart));
                    // This branch expects at least one BYMONTHDAY value and uses only the first.
                    rpm.SetSequence(Convert.ToUInt32(rule.ByMonthDay[0]));
                    return rpm;
                }

            default:
                return null;
        }
    }

    /// <summary>
    /// Creates a byte-encoded string that represents the recurrence information on an appointment item.(Outlook-specific)
    /// </summary>
    /// <param name="recurrencePattern"> The recurrence pattern object.<see cref="RecurrencePatternBase"/></param>
    private static byte[] GetRecurrencePattern(RecurrencePatternBase recurrencePattern, DateTime startTime, DateTime endTime)
    {
        // Every field is written little-endian in the exact order that DecodeRecurrenceRule reads
        // it back.
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryWriter writer = new BinaryWriter(stream);

            // These are the two version words that the decoder skips over.
            writer.Write((ushort)0x3004);
            writer.Write((ushort)0x3004);

            // RecurFrequency
            writer.Write((ushort)recurrencePattern.GetFrequency());

            // PatternType
            writer.Write((ushort)recurrencePattern.GetPatternType());

            // CalendarType
            writer.Write((ushort)recurrencePattern.GetCalendarType());

            DateTime creationTime = new DateTime(1601, 01, 01); // 16010101

            // FirstDateTime
            if (recurrencePattern.GetPatternType() == OutlookRecurrencePatternType.MonthNth && recurrencePattern.Period % 12 == 0)
            {
                TimeSpan diff = startTime - creationTime;
                writer.Write((uint)diff.TotalMinutes);
            }
            else
            {
                writer.Write((uint)0);
            }

            // Period
            if (recurrencePattern.GetFrequency() == OutlookRecurrenceFrequency.Daily)
            {
                // Daily periods are written in minutes, so a period of 2 is stored as 2880, and
                // the decoder divides by 1440 to get it back.
                writer.Write(recurrencePattern.Period * 1440);
            }
            else
            {
                writer.Write(recurrencePattern.Period);
            }

            // SlidingFlag
            writer.Write((uint)0);

            // PatternTypeSpecific
            switch (recurrencePattern.GetPatternType())
            {
                case OutlookRecurrencePatternType.Week:
                    writer.Write((byte)((WeeklyRecurrencePattern)recurrencePattern).DaysOfWeek);
                    // This pads the one-byte weekday mask to a 4-byte field.
                    writer.Write(new byte[3]);
                    break;

                case OutlookRecurrencePatternType.Month:
                case OutlookRecurrencePatternType.MonthEnd:
                case OutlookRecurrencePatternType.HijriMonth:
                case OutlookRecurrencePatternType.HijriMonthEnd:
                    writer.Write(((MonthlyRecurrencePattern)recurrencePattern).Sequence());
                    break;

                case OutlookRecurrencePatternType.MonthNth:
                case OutlookRecurrencePatternType.HijriMonthNth:
                    writer.Write((byte)((RecurrencePattern4)recurrencePattern).Flags);
                    writer.Write(new byte[3]);
                    writer.Write((uint)((RecurrencePattern4)recurrencePattern).WeekOfMonthValue);
                    break;
            }

            writer.Write((uint)recurrencePattern.GetEndType());        // EndType
            // The count is written even when the end type ignores it, because the decoder always
            // reads this slot.
            writer.Write(recurrencePattern.GetOccurrenceCount());       // OccurrenceCount
            writer.Write((uint)recurrencePattern.GetFirstDayOfWeek()); // FirstDOW
            // The decoder reads these two zero words as the lengths of two empty blocks.
            writer.Write((uint)0);
            writer.Write((uint)0);

            creationTime = new DateTime(1601, 01, 01);

            // StartDate
            if (startTime != DateTime.MinValue)
            {
                TimeSpan diff = startTime - creationTime;
                uint minutes = (uint)(diff.TotalMinutes);
                writer.Write(minutes);
            }
            else
            {
                writer.Write((uint)0x5AE980E0);
            }

            // EndDate
            if (endTime != DateTime.MinValue)
            {
                TimeSpan diff = endTime - creationTime;
                uint minutes = (uint)(diff.TotalMinutes);
                writer.Write(minutes);
            }
            else
            {
                writer.Write((uint)0x5AE980E0);
            }

            // These are int literals, so each is written as a 4-byte value.
            writer.Write(0x00003006); // ReaderVersion2
            writer.Write(0x00003009); // WriterVersion2

            // The midnight is built from the start's own calendar date, and the offset is the
            // local time of day minus that midnight. For example, a start at 09:30 local gives
            // 570.
            creationTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0);

            // StartTimeOffset
            if (startTime != DateTime.MinValue)
            {
                TimeSpan diff = startTime.ToLocalTime() - creationTime;
                uint minutes = (uint)(diff.TotalMinutes);
                writer.Write(minutes);
            }
            else
            {
                writer.Write((uint)0);
            }

            // When endTime is MinValue, this builds midnight of 0001-01-01, but the branch below
            // then writes 0 instead.
            creationTime = new DateTime(endTime.Year, endTime.Month, endTime.Day, 0, 0, 0);

            // EndTimeOffset
            if (endTime != DateTime.MinValue)
            {
                TimeSpan diff = endTime.ToLocalTime() - creationTime;
                uint minutes = (uint)(diff.TotalMinutes);
                writer.Write(minutes);
            }
            else
            {
                writer.Write((uint)0);
            }

            // This writes a trailing zero ushort followed by two zero ints, 10 bytes in total.
            writer.Write((ushort)0x0000);
            writer.Write(0);
            writer.Write(0);
            // Flush pushes everything into the stream before ToArray copies out its contents.
            writer.Flush();

            return stream.ToArray();
        }
    }

    /// <summary>
    /// Only the first BYDAY entry counts: week numbers 1 to 4 map to First through Fourth, and 5
    /// maps to Last. Any other number, or an empty list, gives None. A null list would fail at
    /// Count, and the only caller checks for that first.
    /// </summary>
    private static WeekOfMonth GetRpNthWeek(WeekDayList weekDays)
    {
        if (weekDays.Count > 0)
        {
            switch (((ByDayValue)weekDays[0]).WeekNumber())
            {
                case 1:
                    return WeekOfMonth.First;

                case 2:
                    return WeekOfMonth.Second;

                case 3:
                    return WeekOfMonth.Third;

                case 4:
                    return WeekOfMonth.Fourth;

                case 5:
                    return WeekOfMonth.Last;
            }
        }

        return WeekOfMonth.None;
    }

    /// <summary>
    /// For example, COUNT=5 without UNTIL gives EndAfterNOccurrences, and UNTIL without COUNT gives
    /// EndAfterDate. Having neither, or both, falls through to NeverEnd.
    /// </summary>
    private static OutlookRecurrenceEndType GetRpEndType(RecurrenceRule3 rule)
    {
        int count = rule.Count;
        DateValue until = rule.Until;

        if (count != -1)
        {
            if (until == null)
            {
                return OutlookRecurrenceEndType.EndAfterNOccurrences;
            }
        }
        else
        {
            if (until != null)
            {
                return OutlookRecurrenceEndType.EndAfterDate;
            }
        }

        return OutlookRecurrenceEndType.NeverEnd;
    }

    /// <summary>
    /// Only upper-case two-letter codes match. A null or unknown value goes to the default branch
    /// and gives Monday.
    /// </summary>
    private static DayOfWeek GetRpWeekDay(string rpWeekDay)
    {
        switch (rpWeekDay)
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

            default:
                return DayOfWeek.Monday;
        }
    }

    /// <summary>
    /// This maps a single day to its flag. The default case is reached only for values outside the
    /// defined DayOfWeek range.
    /// </summary>
    private static DaysOfWeek GetRpWeekDay(DayOfWeek dayOfWeek)
    {
        switch (dayOfWeek)
        {
            case DayOfWeek.Sunday:
                return DaysOfWeek.Sunday;

            case DayOfWeek.Monday:
                return DaysOfWeek.Monday;

            case DayOfWeek.Tuesday:
                return DaysOfWeek.Tuesday;

            case DayOfWeek.Wednesday:
                return DaysOfWeek.Wednesday;

            case DayOfWeek.Thursday:
                return DaysOfWeek.Thursday;

            case DayOfWeek.Friday:
                return DaysOfWeek.Friday;

            case DayOfWeek.Saturday:
                return DaysOfWeek.Saturday;

            default:
                return DaysOfWeek.Monday;
        }
    }

    /// <summary>
    /// Flags are ORed together, so duplicate days have no effect and unknown codes are ignored. An
    /// empty list gives 0, which ConvertRecurrenceToBytes then replaces for weekly rules.
    /// </summary>
    private static DaysOfWeek GetRpWeekDay(WeekDayList weekDays)
    {
        DaysOfWeek retVal = 0;

        foreach (ByDayValue day in weekDays)
        {
            switch (day.RpWeekDay())
            {
                case "SU":
                    retVal |= DaysOfWeek.Sunday;
                    break;

                case "MO":
                    retVal |= DaysOfWeek.Monday;
                    break;

                case "TU":
                    retVal |= DaysOfWeek.Tuesday;
                    break;

                case "WE":
                    retVal |= DaysOfWeek.Wednesday;
                    break;

                case "TH":
                    retVal |= DaysOfWeek.Thursday;
                    break;

                case "FR":
                    retVal |= DaysOfWeek.Friday;
                    break;

                case "SA":
                    retVal |= DaysOfWeek.Saturday;
                    break;
            }
        }

        return retVal;
    }

    #endregion
}
