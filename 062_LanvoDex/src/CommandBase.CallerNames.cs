// The inner-record accessors of CommandBase (015) under the names its subclasses and readers use: the blip factories
// (ValueReader2, ActionDispatcher2: Configure picks the record by type with SetRecord) and TableWriter (Value).
internal abstract partial class CommandBase
{
    protected void SetRecord(SerializableBase record) { SetInner(record); }
    internal SerializableBase Value { get { return Inner(); } }
}
