/*
 * Encodes a memory stream through a filter stream supplied by each StreamFilter subclass, and
 * writes the filter's name as a key/value pair. Create picks a filter from a PdfFilterType and
 * returns null for None. PassthroughFilter returns the data as it is.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal abstract class StreamFilter
{
    protected abstract FilterOutputStream CreateTransform(System.IO.Stream output);

    protected abstract string FilterName { get; }

    internal virtual System.IO.MemoryStream Encode(System.IO.MemoryStream data)
    {
        System.IO.MemoryStream result = new System.IO.MemoryStream();
        FilterOutputStream filterStream = this.CreateTransform(result);
        // MemoryStream.WriteTo copies the whole buffer of data, whatever its Position, into the
        // filter stream that wraps result.
        data.WriteTo(filterStream);
        return result;
    }

    internal virtual void WriteFilterName(CrossReferenceWriter writer)
    {
        writer.WriteKeyValue(PdfNamedAction.DecryptString("", 18), string.Format(PdfNamedAction.DecryptString("", 18), this.FilterName));
    }

    internal static StreamFilter Create(PdfFilterType filterType, PdfImageCompressionCore compression)
    {
        switch (filterType)
        {
        case PdfFilterType.None:
            // Callers must allow for a null result when the type is None.
            return null;
        case PdfFilterType.LZWDecode:
            return new StreamResourceFactory();
        case PdfFilterType.FlateDecode:
            return new FlateFilter();
        case PdfFilterType.RunLengthDecode:
            return new LzwFilterFactory();
        case PdfFilterType.CCITTFaxDecode:
            // The CCITT filter is the only one that receives the compression argument.
            return new CcittFilter(compression);
        case PdfFilterType.DCTDecode:
            return new PassthroughFilter();
        default:
            // Any enum value not listed here, such as an integer cast to PdfFilterType, ends in a
            // plain Exception.
            throw new Exception(PdfNamedAction.DecryptString("", 11));
        }
    }
}
internal class PassthroughFilter : StreamFilter
{
    internal override System.IO.MemoryStream Encode(System.IO.MemoryStream data)
    {
        // Returns the same stream object, so the null from CreateTransform is never used on this
        // path.
        return data;
    }

    protected override FilterOutputStream CreateTransform(System.IO.Stream output)
    {
        return null;
    }

    protected override string FilterName
    {
        get
        {
            return PdfNamedAction.DecryptString("", 1);
        }
    }
}
