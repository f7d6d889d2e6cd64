// Slice C: the name the computed-style groups of the FormPage/LanvoDex.cs naming (Padding*, BorderCollapse,
// BorderSpacing, PauseAfter/Before, Transition* accessors) read a property's value by: ilv() = Value().
partial class CssPropertyValue<T0>
{
    internal T0 ilv()
    {
        return Value();
    }
}
