// Written from its callers: the weekday bit set of an Outlook weekly / monthly-nth recurrence pattern (the one-byte
// DayOfWeek field of the recurrence blob that WeeklyRecurrencePattern and RecurrencePattern4 read and RecurrenceRuleCodec
// writes). The bit values are the ones MonthlyRecurrencePattern.cs tests: 1 Sunday, 2 Monday, ... 64 Saturday.
[System.Flags]
internal enum DaysOfWeek
{
    Sunday = 1,
    Monday = 2,
    Tuesday = 4,
    Wednesday = 8,
    Thursday = 16,
    Friday = 32,
    Saturday = 64,
}
