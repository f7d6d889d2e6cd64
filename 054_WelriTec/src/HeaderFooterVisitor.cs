/*
 * Writes the XML element that wraps a header or footer while a document visitor walks the tree,
 * but only in the master-page styles writing stage. The start callback opens an element and the
 * end callback closes one, and both take the name from GetElementName on the same headerFooter, so
 * the tags match.
 */
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec;
using WelriTec.Documents;
using System;

internal class HeaderFooterVisitor
{
    private readonly OpenDocumentOutputContext context;
    internal HeaderFooterVisitor(OpenDocumentOutputContext context)
    {
        this.context = context;
    }

    internal VisitorAction VisitHeaderFooterStart(HeaderFooter headerFooter)
    {
        // This check comes first, so a skipped header or footer never gets a start tag.
        if (this.context.ShouldSkipHeadersFooters())
            return VisitorAction.SkipThisElement;
        // In any other stage nothing is written, but Continue still lets the children be visited.
        if (this.context.GetWritingStage() == OpenDocumentWritingStage.StylesMasterPage)
            this.context.GetXmlWriter().WriteStartElement(HeaderFooterVisitor.GetElementName(headerFooter));
        return VisitorAction.Continue;
    }

    internal VisitorAction VisitHeaderFooterEnd(HeaderFooter headerFooter)
    {
        if (this.context.GetWritingStage() == OpenDocumentWritingStage.StylesMasterPage)
            this.context.GetXmlWriter().WriteEndElement(HeaderFooterVisitor.GetElementName(headerFooter));
        return VisitorAction.Continue;
    }

    private static string GetElementName(HeaderFooter headerFooter)
    {
        string result;
        if (headerFooter.IsHeader)
            result = new string('䏓', 14);
        else
            result = new string('䏓', 14);
        // Even-page types pass the base name through a format string, so the name depends on both
        // IsHeader and Type.
        if (headerFooter.Type == HeaderFooterType.HeaderEven || headerFooter.Type == HeaderFooterType.FooterEven)
            result = string.Format(new string('䏓', 14), (object)result);
        return result;
    }
}
