/// <summary>
/// Describes a writable object made of two entries, an integer descriptor and a secondary
/// descriptor.
/// </summary>
internal class RangeCollection : ObjectDescriptor
{
    public RangeCollection(DescriptorOwner owner, int offset) : base(owner, offset)
    {
    }

    public override bool IsReadOnly()
    {
        return false;
    }

    /// <summary>
    /// Both entries receive this collection's own owner and offset unchanged.
    /// </summary>
    protected override DescriptorEntry[] CreateEntries()
    {
        return new DescriptorEntry[]
        {
            new IntegerDescriptor(3, 10, this.Owner, Offset), new SecondaryDescriptor(3, 1, this.Owner, Offset)
        };
    }
}
