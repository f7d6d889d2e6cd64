/// <summary>
/// Adds no behavior and passes parent, record type, length and data straight to the base
/// constructor.
/// </summary>
internal class PptInnerRecord : sprg1
{
    public PptInnerRecord( spraz parent , ushort recordType , ushort length , byte[] data ) : base(parent, recordType, length, data)
    {
    }
}
