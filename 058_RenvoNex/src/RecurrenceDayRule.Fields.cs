// The fields RecurrenceDayRule (the monthly Outlook recurrence of the RecurrenceRuleBase rendering) reads and writes
// through DayOfWeek, WeekOfMonth and StartOffset; the file names them without declaring them (-1 = not set).
internal partial class RecurrenceDayRule
{
    private int dayOfWeek;
    private int weekOfMonth;
    private int startOffset;
}
