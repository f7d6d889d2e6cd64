// Written from its callers (the WordML paragraph writer ParagraphFormatWriter.2): the text-direction name of the
// WordML enum converter, as its twin sprᬺ (spr_.28.cs, out) has it; EmptyMarker is the built rendering of that converter.
internal partial class EmptyMarker
{
    internal static string FormatTextDirection(WelriTec.Documents.TextDirection value, bool alternate)
    {
        switch (value)
        {
            case WelriTec.Documents.TextDirection.TopToBottom:
                return string.Empty;
            case WelriTec.Documents.TextDirection.RightToLeft:
                return alternate ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.TextDirection.LeftToRightRotated:
                return alternate ? WelriTec.BookmarkStart.b("", 2) : string.Empty;
            case WelriTec.Documents.TextDirection.LeftToRight:
                return alternate ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.TextDirection.TopToBottomRotated:
                return alternate ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.TextDirection.RightToLeftRotated:
                return alternate ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
            default:
                return string.Empty;
        }
    }
}
