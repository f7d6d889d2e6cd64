// The hidden-string helper 024 TrueTypeFontParser calls as spr3288.f("...") (held by no folder): as BUILD.md sets for the
// hidden-string helpers, it returns its text argument unchanged.
internal static class spr3288
{
    internal static string f(string text)
    {
        return text;
    }
}
