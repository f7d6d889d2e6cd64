/*
 * A Collection of CalendarEntry objects that adds no members of its own.
 */
using System.Collections.ObjectModel;

sealed class CalendarEntryCollection : Collection<CalendarEntry>
{
}
