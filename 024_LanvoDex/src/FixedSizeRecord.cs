/// <summary>
/// Element3 variant that reports size 8 and creates an ObjectRecord descriptor.
/// </summary>
internal class FixedSizeRecord : Element3
{
    //protected

    protected override RecordDescriptor CreateDescriptor() { return new ObjectRecord(); }
    protected override ushort GetSize() { return 8; }
}
