/*
 * Supplies visitor callbacks for header and footer nodes during OpenDocument output and delegates
 * to the PageSetupConverter it is given. At the start of a node, a skipped header or footer makes
 * the visitor skip its whole element. Otherwise, only in the StylesMasterPage stage, start and end
 * tags are written through the converter's style writer under a name from GetHeaderFooterName. In
 * every other stage both callbacks just continue.
 */
using System;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec;


internal class HeaderFooterStyleWriter
{
    private readonly PageSetupConverter converter;
    internal HeaderFooterStyleWriter(PageSetupConverter value1)
    {
        this.converter = value1;
    }

    internal VisitorAction VisitHeaderFooterStart(HeaderFooter value1)
    {
        if (this.converter.IsHeaderFooterSkipped())
        {
            return VisitorAction.SkipThisElement;
        }
        else if (this.converter.GetWritingStage() == OpenDocumentWritingStage.StylesMasterPage)
        {
            this.converter.GetStyleWriter().WriteHeaderFooterStart(GetHeaderFooterName(value1));
            return VisitorAction.Continue;
        }

        return VisitorAction.Continue;
    }

    internal VisitorAction VisitHeaderFooterEnd(HeaderFooter value1)
    {
        if (this.converter.GetWritingStage() == OpenDocumentWritingStage.StylesMasterPage)
        {
            this.converter.GetStyleWriter().WriteHeaderFooterEnd(GetHeaderFooterName(value1));

            return VisitorAction.Continue;
        }
        return VisitorAction.Continue;
    }

    /// <summary>
    /// Picks "Header" or "Footer" from IsHeader and adds a prefix for even-page types; for example,
    /// a HeaderEven header gives "PM_Demo_Header".
    /// </summary>
    private static string GetHeaderFooterName(HeaderFooter value1)
    {
        string _name = "";

        if (value1.IsHeader)
        {
            _name = "Header";
        }
        else
        {
            _name = "Footer";
        }

        if (value1.Type == HeaderFooterType.HeaderEven ||
            value1.Type == HeaderFooterType.FooterEven)
        {
            _name = string.Format("PM_Demo_{0}", _name);
        }
        return _name;
    }
}
