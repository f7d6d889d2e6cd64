using System.Collections.Generic;

namespace LanvoDex.Implementation.Exporting.PdfToHtml
{
    /// <summary>
    /// Document is zero, so it is the default export type.
    /// </summary>
    internal enum HtmlDocumentExportType
    {
        /// <summary>
        /// export whole document
        /// </summary>
        Document,
        /// <summary>
        /// export paragraph
        /// </summary>
        Paragraph,
        /// <summary>
        /// export list
        /// </summary>
        List
    }

    /// <summary>
    /// Xhtml is zero, so it is the default document type.
    /// </summary>
    internal enum HtmlDocumentType
    {
        /// <summary>
        /// transitional type
        /// </summary>
        Xhtml,
        /// <summary>
        /// expanded type
        /// </summary>
        Html5,
        /// <summary>
        /// scale vector graphics.
        /// </summary>
        Svg
    }
}
