namespace RenvoNex.Outlook
{
    /// <summary>
    /// Contract for a recurrence pattern. Period is unsigned, so it cannot hold a negative
    /// interval; Frequency is read-only while the other settings are writable.
    /// </summary>
    public interface IOutlookRecurrencePattern
    {
        /// <summary>
        /// The period of time (in minutes) between items in a recurring series based on the recurrence pattern.
        /// </summary>
        uint Period { get; set; }

        /// <summary>
        /// The frequency of the recurrence.
        /// </summary>
        OutlookRecurrenceFrequency Frequency { get; }

        /// <summary>
        /// The first day of the week for the recurring item.
        /// </summary>
        System.DayOfWeek FirstDayOfWeek { get; set; }

        /// <summary>
        /// The number of occurrences in the recurring series.
        /// </summary>
        uint OccurrenceCount { get; set; }

        /// <summary>
        /// Recurring type.
        /// </summary>
        OutlookRecurrencePatternType PatternType { get; set; }

        /// <summary>
        /// Specifies the calendar in which to interpret the recurring item.
        /// </summary>
        OutlookRecurrenceCalendarType CalendarType { get; set; }

        /// <summary>
        /// Denotes how the recurring series ends.
        /// </summary>
        OutlookRecurrenceEndType EndType { get; set; }
    }
}
