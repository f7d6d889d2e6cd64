/*
 * Turns a weekly recurrence's settings into a WeekdayRecord. CreateRule writes the count and, when
 * a week start is set, appends the stored calendar days separated by spaces. SetCalendarDays must
 * be called before CreateRule for any days to appear.
 */
using System;

using RenvoNex.Outlook;

internal class WeeklyRecurrence : RecurrenceRuleBase
{
    /// <summary>
    /// Holds the array reference as given; null means no days are written.
    /// </summary>
    private OutlookCalendarDay[] calendarDays;

    public WeeklyRecurrence( DateTime time ) : base( time ) {}
    public WeeklyRecurrence( int intervalInMonths ) : base( intervalInMonths ) {}
    public WeeklyRecurrence( DateTime time, int intervalInMonths ) : base( time, intervalInMonths ) {}
    public WeeklyRecurrence( int intervalInMonths, int count ) : base( intervalInMonths, count ) {}
    internal WeeklyRecurrence() {}

    public OutlookCalendarDay[] GetCalendarDays()
    {
        return calendarDays;
    }

    public void SetCalendarDays( OutlookCalendarDay[] value )
    {
        calendarDays = value;
    }

    internal override DataObject CreateRule()
    {
        WeekdayRecord record = new WeekdayRecord();
        // A count of -1 is treated as unset and replaced by 1; any other value, such as 5, passes
        // through unchanged.
        record.dcg( GetCount() != -1 ? GetCount() : 1 );
        // -1 cast to the enum marks an unset week start; in that case the record gets no days
        // text.
        if( GetWeekStart() != (OutlookCalendarDay)( -1 ) )
        {
            bool first = true;
            OutlookCalendarDay[] days = GetCalendarDays();
            // Calendar days may be unset here; then no days text is written.
            for( int m = 0; days != null && m < days.Length; m++ )
            {
                OutlookCalendarDay day = days[m];
                // Only days after the first get a leading space, so the names are appended with
                // single spaces between them.
                string separator = first ? string.Empty : ' '.ToString();
                record.SetDaysText( string.Concat( record.GetDaysText(), separator, day ) );
                first = false;
            }
        }
        return record;
    }
}
