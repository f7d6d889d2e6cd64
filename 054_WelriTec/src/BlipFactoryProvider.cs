/// <summary>
/// Supplies a new BlipFactory each time the host asks for its record factory.
/// </summary>
internal class BlipFactoryProvider : RecordFactoryHost
{
    public BlipFactoryProvider()
    {
    }

    protected override RecordFactory __n5feceb66ffc86f38d952786c()
    {
        return new BlipFactory();
    }
}
