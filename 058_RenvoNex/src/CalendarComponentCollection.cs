/*
 * A plain ordered, index-accessible collection of AttachmentRecord items with no added behavior.
 */
using System.Collections.ObjectModel;

internal sealed class CalendarComponentCollection : Collection<AttachmentRecord>
{
}
