// The field 015 ValueHolder's Value reads and writes (the held value) that no built half declares.
internal partial class ValueHolder
{
    private object xrj;
}
