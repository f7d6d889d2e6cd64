// The hidden-string holder 024 GraphicsRenderer.DrawPageLayer reads (calt.one.b ... calt.nine.b, each passed to
// PdfNamedAction.b with key 7); no folder holds it. Like the other hidden literals in this code its texts are
// empty here (never decoded; 062's copy of the method passes "" at the same places).
internal static class calt
{
    internal sealed class Entry
    {
        internal readonly string b = string.Empty;
    }

    internal static readonly Entry one = new Entry();
    internal static readonly Entry two = new Entry();
    internal static readonly Entry three = new Entry();
    internal static readonly Entry four = new Entry();
    internal static readonly Entry five = new Entry();
    internal static readonly Entry six = new Entry();
    internal static readonly Entry seven = new Entry();
    internal static readonly Entry eight = new Entry();
    internal static readonly Entry nine = new Entry();
}
