/// <summary>
/// Overrides the base provider to create a new DefaultState each call and report a fixed priority
/// of 2.
/// </summary>
internal class DefaultSlotProvider : BlockProviderBase
{
    protected override RecordBase2 CreateState()
    {
        return new DefaultState();
    }

    protected override ushort GetPriority()
    {
        return 2;
    }
}
