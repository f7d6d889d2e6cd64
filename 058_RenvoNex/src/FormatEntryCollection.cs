/*
 * Gives ContactMessage items a named collection type with default behaviour.
 */
using System.Collections.ObjectModel;

internal sealed class FormatEntryCollection : Collection<ContactMessage>
{
}
