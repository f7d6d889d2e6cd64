// The shorthand font parser's state (the part of the value being read), held by the uncompiled twin
// 015 FontProperty.2.cs in the same order.
internal partial class FontProperty
{
    private enum State
    {
        None,
        Style,
        Variant,
        Weight,
        Size,
        Line,
        Family
    }
}
