/// <summary>
/// Record subclass adding no state; CreateRecord returns a new BlankRecord on each call.
/// </summary>
internal class BlankRecord : RecordBase
{
    public BlankRecord()
    {
        
    }

    public override Record CreateRecord()
    {
        return new BlankRecord();
    }
}
