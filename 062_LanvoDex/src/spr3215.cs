// Hidden-string helper the 015 ActionCode table (system6.cs) calls: a hidden string by number alone (no text argument),
// so it comes back empty, as PdfNamedAction.b(int, int) does.
internal static class spr3215
{
    internal static string ail(long A_0, int A_1) { return string.Empty; }
}
