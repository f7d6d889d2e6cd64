// Written from its callers (CalendarRecurrence: the month of a yearly recurrence, defaulting to DateTime.Now.Month and
// written to the EWS record as value - 1; RecurrenceRuleProperty casts the RRULE BYMONTH number to it): the month, 1 = January.
internal enum DayPositionCode
{
	January = 1,
	February = 2,
	March = 3,
	April = 4,
	May = 5,
	June = 6,
	July = 7,
	August = 8,
	September = 9,
	October = 10,
	November = 11,
	December = 12,
}
