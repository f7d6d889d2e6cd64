/*
 * Emits opening and closing markers, named after a header or footer, while the document is walked
 * by a visitor. Markers are written only in the StylesMasterPage stage of OpenDocument output. The
 * start and end visits compute the same name, so the two calls must stay paired. The start visit
 * skips the whole element when the writer's jfj check is true.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;

internal class HeaderFooterStyleWriter
{
    private readonly spr᜔ writer;

    internal HeaderFooterStyleWriter(spr᜔ writer)
    {
        this.writer = writer;
    }

    internal VisitorAction VisitHeaderFooterStart(HeaderFooter headerFooter)
    {
        if (writer.jfj())
        {
            return VisitorAction.SkipThisElement;
        }
        if (writer.jfk() == OpenDocumentWritingStage.StylesMasterPage)
        {
            writer.jfi().ᜊ(GetStyleName(headerFooter));
        }
        return VisitorAction.Continue;
    }

    internal VisitorAction VisitHeaderFooterEnd(HeaderFooter headerFooter)
    {
        if (writer.jfk() == OpenDocumentWritingStage.StylesMasterPage)
        {
            writer.jfi().ᜇ(GetStyleName(headerFooter));
        }
        return VisitorAction.Continue;
    }

    private static string GetStyleName(HeaderFooter headerFooter)
    {
        string result = null;
        int num = 15;
        if (headerFooter.IsHeader)
        {
            result = WelriTec.BookmarkStart.b("", num);
        }
        else
        {
            result = WelriTec.BookmarkStart.b("", num);
        }
        // Even-page headers and footers have their base name wrapped by a format string. Every
        // other type keeps the base name unchanged.
        if (headerFooter.Type == HeaderFooterType.HeaderEven || headerFooter.Type == HeaderFooterType.FooterEven)
        {
            result = string.Format(WelriTec.BookmarkStart.b("", num), result);
        }
        return result;
    }
}
