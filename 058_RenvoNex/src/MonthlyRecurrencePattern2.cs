/// <summary>
/// Holds a monthly recurrence read from binary data and turns it into a RecurrenceRule2. InitFields
/// fills the day-of-week mask and the position from the reader, while Interval and Month are set
/// through their properties. GetOutlookRecurrencePattern then builds the rule from these fields.
/// The Frequency getter uses the same multiple-of-12 test as the rule builder, so both report
/// yearly for the same intervals.
/// </summary>
internal sealed class MonthlyRecurrencePattern2 : RecurrencePatternBase, RenvoNex.Outlook.IOutlookRecurrencePattern {
    private uint interval;
    private RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek daysOfWeek;
    private RenvoNex.Implementation.Parsing.Calendar.DayPosition dayPosition;
    private int month;

    public MonthlyRecurrencePattern2() {
        this.Frequency = RenvoNex.Outlook.OutlookRecurrenceFrequency.Monthly;
    }

    public override uint Interval {
        get {
            return interval;
        }
        set {
            interval = value;
        }
    }

    public override RenvoNex.Outlook.OutlookRecurrenceFrequency Frequency {
        get {
            // Frequency is worked out from interval rather than stored: 24 gives Yearly, 6 gives
            // Monthly, and 0 also gives Yearly because 0 % 12 is 0.
            if (interval % 12u == 0u) {
                return RenvoNex.Outlook.OutlookRecurrenceFrequency.Yearly;
            }
            return RenvoNex.Outlook.OutlookRecurrenceFrequency.Monthly;
        }
    }

    public RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek DaysOfWeek {
        get {
            return daysOfWeek;
        }
        set {
            daysOfWeek = value;
        }
    }

    public RenvoNex.Implementation.Parsing.Calendar.DayPosition Position {
        get {
            return dayPosition;
        }
        set {
            dayPosition = value;
        }
    }

    internal int Month {
        get {
            return month;
        }
        set {
            month = value;
        }
    }

    /// <summary>
    /// Reads eight bytes in order: a one-byte day mask, three bytes that are read and dropped so
    /// the next field lines up, then a four-byte value cast to DayPosition. Month and Interval are
    /// not set here.
    /// </summary>
    internal override void InitFields(System.IO.BinaryReader reader) {
        daysOfWeek = (RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek) reader.ReadByte();
        reader.ReadBytes(3);
        dayPosition = (RenvoNex.Implementation.Parsing.Calendar.DayPosition) (int) reader.ReadUInt32();
    }

    internal override RecurrenceRule2 GetOutlookRecurrencePattern() {
        // A month count divisible by 12 becomes a yearly rule counted in years: interval 24 gives
        // YEARLY with Interval 2, and interval 18 stays MONTHLY with Interval 18.
        string frequency = interval % 12u == 0u ? "YEARLY" : "MONTHLY";
        RecurrenceRule2 rule = new RecurrenceRule2(frequency, (int) this.OccurrenceCount);
        uint ruleInterval = interval % 12u == 0u ? interval / 12u : interval;
        rule.Interval = (int) ruleInterval;

        // Each flag is tested on its own, so several days may be added, always in
        // Sunday-to-Saturday order; an empty mask adds no ByDay entry.
        if ((daysOfWeek & RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Sunday) != 0) {
            rule.ByDay.Add(ByDayEntry.Sunday);
        }
        if ((daysOfWeek & RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Monday) != 0) {
            rule.ByDay.Add(ByDayEntry.Monday);
        }
        if ((daysOfWeek & RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Tuesday) != 0) {
            rule.ByDay.Add(ByDayEntry.Tuesday);
        }
        if ((daysOfWeek & RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Wednesday) != 0) {
            rule.ByDay.Add(ByDayEntry.Wednesday);
        }
        if ((daysOfWeek & RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Thursday) != 0) {
            rule.ByDay.Add(ByDayEntry.Thursday);
        }
        if ((daysOfWeek & RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Friday) != 0) {
            rule.ByDay.Add(ByDayEntry.Friday);
        }
        if ((daysOfWeek & RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarDayOfWeek.Saturday) != 0) {
            rule.ByDay.Add(ByDayEntry.Saturday);
        }

        // Zero means unset here, so no ByMonthDay value is added.
        if (this.Month != 0) {
            rule.ByMonthDay.Add(this.Month);
        }

        RenvoNex.Implementation.Parsing.Calendar.DayPosition position = this.Position;
        // Last maps to -1, counting from the end of the set; any position outside these five cases
        // adds no BySetPosition entry.
        switch (position) {
            case RenvoNex.Implementation.Parsing.Calendar.DayPosition.First:
                rule.BySetPosition.Add(1);
                break;
            case RenvoNex.Implementation.Parsing.Calendar.DayPosition.Second:
                rule.BySetPosition.Add(2);
                break;
            case RenvoNex.Implementation.Parsing.Calendar.DayPosition.Third:
                rule.BySetPosition.Add(3);
                break;
            case RenvoNex.Implementation.Parsing.Calendar.DayPosition.Fourth:
                rule.BySetPosition.Add(4);
                break;
            case RenvoNex.Implementation.Parsing.Calendar.DayPosition.Last:
                rule.BySetPosition.Add(-1);
                break;
        }
        return rule;
    }
}
