// Written from its callers (RecurrenceBase, CalendarRecurrence): which week of the month a monthly or yearly
// recurrence falls in; the number is the week counted from 1, Last is counted from the end.
internal enum WeekOfMonth
{
	None = 0,
	First = 1,
	Second = 2,
	Third = 3,
	Fourth = 4,
	Last = 5,
}
