/*
 * Visits header and footer nodes on behalf of a spr᜔ writer, whose state decides whether each node
 * is skipped and whether a name derived from the node is passed to it at the start and at the end
 * of the visit.
 */
using System;

using WelriTec;
using WelriTec.Documents;

internal class OdtHeaderFooterVisitor
{
    #region Constructor
    private spr᜔ writer;
    internal OdtHeaderFooterVisitor(spr᜔ A_0)
    {
        writer = A_0;
    }
    #endregion

    #region Methods
    internal VisitorAction VisitHeaderFooterStart(HeaderFooter A_0)
    {
        // A true result skips the element; the end visit does not repeat this check.
        if (writer.jfd())
        {
            return VisitorAction.SkipThisElement;
        }

        if (writer.jfe() == WelriTec.Documents.Converters.OpenDocument.Output.OpenDocumentWritingStage.StylesMasterPage)
        {
            writer.jfc().ᜊ(GetElementName(A_0));
        }

        return VisitorAction.Continue;
    }

    internal VisitorAction VisitHeaderFooterEnd(HeaderFooter A_0)
    {
        if (writer.jfe() == WelriTec.Documents.Converters.OpenDocument.Output.OpenDocumentWritingStage.StylesMasterPage)
        {
            writer.jfc().ᜇ(GetElementName(A_0));
        }

        return VisitorAction.Continue;
    }

    private static string GetElementName(HeaderFooter A_0)
    {
        string name;
        if (A_0.IsHeader)
        {
            name = BookmarkStart.b("", 13);
        }
        else
        {
            name = BookmarkStart.b("", 13);
        }

        // Only the two even types pass the base name through string.Format; every other type keeps
        // it unchanged.
        if (A_0.Type == HeaderFooterType.HeaderEven || A_0.Type == HeaderFooterType.FooterEven)
        {
            name = string.Format(BookmarkStart.b("", 13), (object)name);
        }

        return name;
    }
    #endregion
}
