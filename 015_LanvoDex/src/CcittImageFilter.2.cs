/*
 * Supplies a PDF image filter tied to one CCITT compression setting. Encoding returns the input
 * stream unchanged and decoding returns null. Parameter writing emits the base filter parameters,
 * then an encoding-scheme entry derived from the compression setting and a fixed entry of 173.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using System;
using System.IO;

internal class CcittImageFilter : PdfFilter
{
    /// <summary>
    /// Set once by the constructor; GetEncodingScheme reads it each time parameters are written.
    /// </summary>
    private PdfImageCompressionCore compression;

    internal CcittImageFilter(PdfImageCompressionCore compression)
    {
        this.compression = compression;
    }

    internal override MemoryStream Encode(MemoryStream data)
    {
        return data;
    }

    internal override void WriteParameters(PdfWriter writer)
    {
        base.WriteParameters(writer);
        writer.Write(PdfNamedAction.DecodeString(@"", 0));
        writer.WriteKeyValue(PdfNamedAction.DecodeString(@"", 0), this.GetEncodingScheme());
        writer.WriteKeyValue(PdfNamedAction.DecodeString(@"", 0), 173);
        writer.Write(PdfNamedAction.DecodeString(@"", 0));
    }

    protected override StreamWrapper Decode(Stream data)
    {
        return null;
    }

    /// <summary>
    /// Maps Ccitt3 to 0 and Ccitt4 to -1. Any other compression value throws, so WriteParameters
    /// fails for a filter built with an unsupported setting.
    /// </summary>
    private Int32 GetEncodingScheme()
    {
        switch (compression)
        {
            case PdfImageCompressionCore.Ccitt3:
                return 0;
            case PdfImageCompressionCore.Ccitt4:
                return -1;
            default:
                break;
        }
        throw new Exception(PdfNamedAction.DecodeString(@"", 5));
    }

    /// <summary>
    /// Gets the name of the filter.
    /// </summary>
    /// <value>Name of the filter.</value>
    protected override string FilterName
    {
        get
        {
            return PdfNamedAction.DecodeString(@"", 15);
        }
    }
}
