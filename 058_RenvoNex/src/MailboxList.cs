/*
 * Declares no members of its own; it stores IndexedRecord items through Collection<T>.
 */
using System.Collections.ObjectModel;

internal sealed class MailboxList : Collection<IndexedRecord>
{

}
