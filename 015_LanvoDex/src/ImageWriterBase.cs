/*
 * A content stream that reports itself as an XObject resource and never writes the decoded length.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ImageWriterBase : ContentStream
{
    internal ImageWriterBase(PdfPageContext context) : base(context, false)
    {
    }

    internal override PdfResourceType ResourceType
    {
        get { return PdfResourceType.XObject; }
    }
}
