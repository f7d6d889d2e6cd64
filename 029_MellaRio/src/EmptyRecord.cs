internal partial class EmptyRecord : ConfigBase
{
    public EmptyRecord()
    {
        this.Context = BuiltinFormat.Empty;
    }

    public EmptyRecord(BuiltinFormat format)
    {
        this.Context = BuiltinFormat.Empty;
    }

    internal EmptyRecord(ConfigBase source)
    {
        // Context is set before the copy, so CopyFrom runs on a record whose context is already
        // Empty.
        this.Context = BuiltinFormat.Empty;
        this.CopyFrom(source);
    }
}
