// The hidden-string helper the part calls (Module.a(text, n), held by no folder): returns its text argument unchanged.
internal static class Module
{
    internal static string a(string text, int key)
    {
        return text;
    }
}
