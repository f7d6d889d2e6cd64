// Holder of the hidden resource string 015 HandlerRegistry.GetDefault names (held nowhere in the build): "" like the other missing holder fields.
// Nested in HandlerRegistry so that it does not hide 062 XPSRenderer's Resources (the XPS schema class) as a global class would.
internal partial class HandlerRegistry
{
    private static class Resources
    {
        internal static readonly string RecursionNotSupported = "";
    }
}
