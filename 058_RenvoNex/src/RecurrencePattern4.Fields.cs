// The fields RecurrencePattern4 (the Outlook monthly/yearly nth-weekday recurrence pattern) reads and writes through its
// Period, Flags, WeekOfMonthValue and OccurrenceCount members and Load; the file names them without declaring them.
internal sealed partial class RecurrencePattern4
{
    private uint interval;
    private DaysOfWeek flags;
    private WeekOfMonth weekOfMonthValue;
    private int occurrenceCount;
}
