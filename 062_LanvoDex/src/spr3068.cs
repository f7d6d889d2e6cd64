// The hidden-string helper 015 SourceRef.ToString calls (spr3068.xzu(text, key)); held by no folder: returns its text argument unchanged.
internal static class spr3068
{
    public static string xzu(string text, int key)
    {
        return text;
    }
}
