/*
 * Collects a PDF content stream in memory and later writes it out as one indirect stream object.
 * Drawing code appends numbers, operators, matrices and raw bytes through the wrapped
 * PdfContentWriter2 into a memory buffer. Write then picks the plain or the encrypted path,
 * depending on whether the primary context has an encryptor. On both paths the buffer may first
 * pass through a filter encoder, chosen lazily from the compression setting, before the
 * dictionary, the length entry and the data are emitted. Subclasses add dictionary entries through
 * WriteContent and can switch compression with ShouldCompress.
 */
using System.Drawing;
using System.IO;

internal class PdfContentWriter : NamedResource 
{
    private System.IO.MemoryStream contentStream;

    private PdfContentWriter2 writer;

    private bool writeDecodedLength;

    /// <summary>
    /// Filled lazily by GetFilterEncoder and null until it is first requested.
    /// </summary>
    private StreamFilter filterEncoder;

    public PdfContentWriter(RenderContext renderContext) 
        : 
        this(renderContext, false)
    {
    }

    public PdfContentWriter(RenderContext renderContext, bool decodedLength) 
        : 
        base(renderContext)
    {
        writeDecodedLength = decodedLength;
        contentStream = new System.IO.MemoryStream();
        writer = new PdfContentWriter2(contentStream);
    }

    internal System.IO.Stream ContentBuffer 
    {
        get 
        {
            return contentStream;
        }
    }

    /// <summary>
    /// X and Y are written as two numbers with a separator between them and no operator after them.
    /// </summary>
    internal void WritePoint(System.Drawing.PointF point) 
    {
        writer.WriteNumber(point.X);
        writer.WriteSeparator();
        writer.WriteNumber(point.Y);
    }

    internal void WriteOperator(string text) 
    {
        writer.WriteRaw(text);
    }

    internal void WriteOperator2(string format, object arg0) 
    {
        writer.WriteFormatted(format, arg0);
    }

    internal void WriteOperator2(string format, object arg0, object arg1) 
    {
        writer.WriteFormatted(format, arg0, arg1);
    }

    public void WriteOperand(string text) 
    {
        writer.WriteLine2(text);
    }

    internal void WriteOperator(string format, object arg0) 
    {
        writer.WriteFormattedLine(format, arg0);
    }

    internal void WriteOperator(string format, object arg0, object arg1) 
    {
        writer.WriteFormattedLine(format, arg0, arg1);
    }

    internal void WriteRawOperator(string text) 
    {
        writer.WriteLine(text);
    }

    internal void WriteOperandPair(string format, object arg0) 
    {
        writer.WriteFormattedLine2(format, arg0);
    }

    internal void WriteOperandTriple(string format, object arg0, object arg1) 
    {
        writer.WriteFormattedLine2(format, arg0, arg1);
    }

    internal void WriteBytes(byte[] buffer, int offset, int count) 
    {
        writer.WriteBytes(buffer, offset, count);
    }

    internal void WriteByte(byte value) 
    {
        writer.WriteByte(value);
    }

    /// <summary>
    /// Each of the six components is formatted with FormatFloat and placed into one format string,
    /// with the operator name last, then written as a full line.
    /// </summary>
    internal void WriteMatrix(float m11, float m12, float m21, float m22, float dx, float dy, string op) 
    {
        WriteRawOperator(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 18), new object[]{PdfContentWriter2.FormatFloat(m11), PdfContentWriter2.FormatFloat(m12), PdfContentWriter2.FormatFloat(m21), PdfContentWriter2.FormatFloat(m22), PdfContentWriter2.FormatFloat(dx), PdfContentWriter2.FormatFloat(dy), op}));
    }

    internal void WriteMatrix(float[] elements, string op) 
    {
        WriteMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5], op);
    }

    /// <summary>
    /// Matrix.Elements returns the six values in m11, m12, m21, m22, dx, dy order, which matches
    /// the parameter order of the overload above.
    /// </summary>
    internal void WriteMatrix(System.Drawing.Drawing2D.Matrix matrix, string op) 
    {
        WriteMatrix(matrix.Elements, op);
    }

    internal void WriteOperand2(string text) 
    {
        writer.WriteLiteral(text);
    }

    internal void WriteBytes(byte[] data) 
    {
        writer.WriteEscapedBytes(data);
    }

    /// <summary>
    /// This hook is called between the object start and the length entry, so overrides can add
    /// their own dictionary entries. The base adds none.
    /// </summary>
    internal virtual void WriteContent(XrefWriter xref) 
    {
    }

    /// <summary>
    /// Encoding happens first because the length entry must give the size of the bytes actually
    /// written. At the end, the buffer and the encoded copy are disposed and cleared, so the writer
    /// holds no content afterwards and ContentBuffer returns null.
    /// </summary>
    public void WriteStream(XrefWriter xref) 
    {
        System.IO.MemoryStream data = contentStream;
        if (GetFilterEncoder() != null)
        {
            data = GetFilterEncoder().Encode(contentStream);
        }
        xref.RecordObject(this);
        xref.WriteStartObject();
        WriteContent(xref);
        // This length is that of the encoded data, which differs from the buffer size when a
        // filter is applied.
        xref.WriteNamedNumber(LanvoDex.Actions.PdfNamedAction.b("", 0), data.Length);
        // The second number comes from the unencoded buffer, so for a compressed stream the two
        // lengths differ.
        if (writeDecodedLength)
        {
            xref.WriteNamedNumber(LanvoDex.Actions.PdfNamedAction.b("", 0), contentStream.Length);
        }
        if (GetFilterEncoder() != null)
        {
            GetFilterEncoder().WriteParameters(xref);
        }
        xref.WriteEndObject();
        xref.WriteRaw(LanvoDex.Actions.PdfNamedAction.b("", 0));
        data.WriteTo(xref.BaseStream);
        xref.WriteRaw(LanvoDex.Actions.PdfNamedAction.b("", 0));
        xref.WriteEnd();
        contentStream.Dispose();
        data.Dispose();
        contentStream = null;
        data = null;
    }

    /// <summary>
    /// Used when the document is encrypted. The same dictionary is written, then the object key is
    /// set up and the encoded data is encrypted just before it is copied out.
    /// </summary>
    public void WriteFilteredStream(XrefWriter xref) 
    {
        System.IO.MemoryStream data = contentStream;
        if (GetFilterEncoder() != null)
        {
            data = GetFilterEncoder().Encode(contentStream);
        }
        xref.RecordObject(this);
        xref.WriteStartObject();
        WriteContent(xref);
        xref.WriteNamedNumber(LanvoDex.Actions.PdfNamedAction.b("", 19), data.Length);
        if (writeDecodedLength)
        {
            xref.WriteNamedNumber(LanvoDex.Actions.PdfNamedAction.b("", 19), data.Length);
        }
        if (GetFilterEncoder() != null)
        {
            GetFilterEncoder().WriteParameters(xref);
        }
        xref.WriteEndObject();
        xref.WriteRaw(LanvoDex.Actions.PdfNamedAction.b("", 19));
        PdfSecurityHandler securityHandler = context.Fallback;
        // The key is tied to this object, so it must be initialized before EncryptStream touches
        // the data.
        securityHandler.InitializeObjectKey(this);
        securityHandler.EncryptStream(data);
        data.WriteTo(xref.BaseStream);
        xref.WriteRaw(LanvoDex.Actions.PdfNamedAction.b("", 19));
        xref.WriteEnd();
    }

    public override void Write(XrefWriter xref) 
    {
        if (context.Primary.GetEncryptor() != null)
        {
            WriteFilteredStream(xref);
        }
        else
        {
            WriteStream(xref);
        }
    }

    /// <summary>
    /// Defaults to false; a subclass that returns true makes FilterType use the compressed filter
    /// type.
    /// </summary>
    protected virtual bool ShouldCompress 
    {
        get 
        {
            return false;
        }
    }

    /// <summary>
    /// The first call creates the encoder from FilterType and the context's compression level and
    /// caches it. Later calls reuse that instance, so settings changed afterwards are not picked
    /// up.
    /// </summary>
    protected StreamFilter GetFilterEncoder() 
    {
        if (filterEncoder == null)
        {
            filterEncoder = StreamFilter.Create(FilterType, context.Primary.GetCompressionLevel());
        }
        return filterEncoder;
    }

    /// <summary>
    /// Replaces the cached encoder; to affect the output it must be set before Write runs.
    /// </summary>
    protected void SetFilterEncoder(StreamFilter encoder) 
    {
        filterEncoder = encoder;
    }

    private LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType FilterType 
    {
        get 
        {
            if (ShouldCompress)
            {
                return context.Primary.GetCompressedFilterType();
            }
            return context.Primary.GetDefaultFilterType();
        }
    }
}
