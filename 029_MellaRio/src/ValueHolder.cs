/// <summary>
/// Holds a fill kind alongside an untyped value; no behavior.
/// </summary>
internal class ValueHolder
{
    private FillKind kind;
    private object value;
}
