/*
 * Supplies the CCITTFaxDecode filter for images: after the base parameters, WriteParameters writes
 * an entry whose value depends on the compression kind passed to the constructor, plus one with
 * the fixed value 173.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class CcittImageFilter : StreamFilter
{
    private LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore filterName;
    internal CcittImageFilter(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore filterName)
    {
        this.filterName = filterName;
    }

    internal override MemoryStream Encode(MemoryStream stream)
    {
        return stream;
    }

    /// <summary>
    /// KFilter is called partway through, so an unsupported compression kind throws only after the
    /// base parameters and the first aagp call have already gone to header.
    /// </summary>
    internal override void WriteParameters(XrefWriter header)
    {
        int key = 12;
        base.WriteParameters(header);
        header.aagp(PdfNamedAction.b("", key));
        header.aago(PdfNamedAction.b("", key), KFilter());
        header.aago(PdfNamedAction.b("", key), 173);
        header.aagp(PdfNamedAction.b("", key));
    }

    protected override DelegatingStream CreateStream(Stream image)
    {
        return null;
    }

    /// <summary>
    /// Ccitt3 maps to 0 and Ccitt4 to -1, the PDF CCITTFaxDecode values for Group 3 one-dimensional
    /// and Group 4 coding; any other kind throws.
    /// </summary>
    private int KFilter()
    {
        LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore filter = filterName;
        switch(filter)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Ccitt3:

                return 0;
            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Ccitt4:
                return -1;
        }
        throw new Exception("TIFF encoding not supported for FAX.");
    }

    protected override string FilterName
    {
        get
        {
            return "CCITTFaxDecode";
        }
    }
}
