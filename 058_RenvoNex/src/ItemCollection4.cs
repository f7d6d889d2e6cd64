/*
 * Sealed list of StorageItem objects with Collection's standard add, remove and index behaviour.
 */
using System.Collections.ObjectModel;

internal sealed class ItemCollection4 : Collection<StorageItem>
{
}
