/*
 * Recurrence types from SECONDLY at 1 to YEARLY at 7, with NONE as zero.
 */
namespace RenvoNex.Implementation.Parsing.Calendar.model.component
{
    internal enum RecurrenceType
    {
        NONE = 0, SECONDLY, MINUTELY, HOURLY, DAILY, WEEKLY, MONTHLY, YEARLY
    }

}
