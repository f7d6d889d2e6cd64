/*
 * Visitor callbacks for header and footer nodes while the writer produces OpenDocument output.
 * When the writer's jfj check is true the whole element is skipped. During the StylesMasterPage
 * stage, entering a header or footer calls ᜊ with a master page name and leaving it calls ᜇ with
 * the same name. Other stages pass straight through.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;

internal class HeaderFooterMasterPageVisitor
{
    private readonly spr᜔ writer;

    internal HeaderFooterMasterPageVisitor(spr᜔ writer)
    {
        this.writer = writer;
    }

    internal VisitorAction VisitHeaderFooterStart(HeaderFooter headerFooter)
    {
        if (this.writer.jfj())
        {
            return VisitorAction.SkipThisElement;
        }
        if (this.writer.jfk() == OpenDocumentWritingStage.StylesMasterPage)
        {
            this.writer.jfi().ᜊ(GetMasterPageName(headerFooter));
        }
        return VisitorAction.Continue;
    }

    /// <summary>
    /// Acts only in the StylesMasterPage stage, matching the call made on entry, and does not check
    /// jfj.
    /// </summary>
    internal VisitorAction VisitHeaderFooterEnd(HeaderFooter headerFooter)
    {
        if (this.writer.jfk() == OpenDocumentWritingStage.StylesMasterPage)
        {
            this.writer.jfi().ᜇ(GetMasterPageName(headerFooter));
        }
        return VisitorAction.Continue;
    }

    private static string GetMasterPageName(HeaderFooter headerFooter)
    {
        string name = headerFooter.IsHeader ? BookmarkStart.b("", 12) : BookmarkStart.b("", 12);
        // Even-page headers and footers get the base name passed through an extra format string.
        if (headerFooter.Type == HeaderFooterType.HeaderEven || headerFooter.Type == HeaderFooterType.FooterEven)
        {
            name = string.Format(BookmarkStart.b("", 12), name);
        }
        return name;
    }
}
