// An entry of a compound storage as its readers see it (EntryDescriptor, IStoreReader). Nothing
// is called through the interface itself; callers use EntryDescriptor's members.
internal interface IRecordHeader
{
}
