/// <summary>
/// Reports the type, name and size of an entry by reading fields of the AttachmentInfo it wraps,
/// which subclasses can read with CurrentNode and replace with AssignNode.
/// </summary>
internal abstract class DirectoryEntry2 : EntryMetadataBase
{
    private AttachmentInfo node;

    internal DirectoryEntry2(AttachmentInfo node)
    {
        this.node = node;
    }

    /// <summary>
    /// The node stays null here, so the virtual accessors below need AssignNode to run first unless
    /// a subclass overrides them.
    /// </summary>
    internal DirectoryEntry2()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool IsStorage()
    {
        return this.node.tbe == RenvoNex.Implementation.Parsing.Outlook.STGTY.STGTY_STORAGE;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool IsStream()
    {
        return this.node.tbe == RenvoNex.Implementation.Parsing.Outlook.STGTY.STGTY_STREAM;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string Name()
    {
        return this.node.tbd;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected AttachmentInfo CurrentNode()
    {
        return this.node;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected void AssignNode(AttachmentInfo node)
    {
        this.node = node;
    }

    /// <summary>
    /// False by default; subclasses that hold children override this.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    protected internal virtual bool CanHaveChildren()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual long Size()
    {
        return this.node.tbf;
    }
}
