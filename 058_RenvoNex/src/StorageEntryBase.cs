/// <summary>
/// Declares accessors for the root entry, header block and allocation table, plus disposal.
/// </summary>
internal abstract class StorageEntryBase : System.IDisposable
{
    public abstract ExemptionKeyedCollection GetRootEntry();
    public abstract AttachmentList GetHeaderBlock();
    public abstract AllocationTable GetAllocationTable();
    public abstract void Dispose();
}
