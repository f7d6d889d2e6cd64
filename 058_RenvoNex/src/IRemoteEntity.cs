// A handler for one entry of a .msg storage (a property stream, a recipient, attachment or
// named-property storage): MsgNodeFactory hands out clones of the prototypes, keyed by entry name,
// and the readers pass each entry to its handler's Load. BinaryPayload and MsgEntryBase implement it.
internal interface IRemoteEntity
{
    IRemoteEntity Clone();

    long EntityVersion();

    void Load(IRangeCursor cursor, RenvoNex.EntryDescriptor entry, CompoundStorage storage);
}
