/*
 * Collects content-stream bytes in an in-memory buffer through a PdfContentWriter, then writes
 * them out as a stream object. Callers first use the Write* helpers, which pass points, operators,
 * names, matrices, text and raw bytes to the content writer. Write then takes one of two paths,
 * depending on whether the document options carry an encryption setting. Both paths encode the
 * buffer through PdfResources when present, and write the object header and a dictionary. They
 * then write the data between two keywords. WriteBody disposes the buffer and sets it to null.
 */
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class StreamObjectWriter : PdfIndirectObject
{
    /// <summary>
    /// Receives all content-writer output; set to null after WriteBody has consumed it.
    /// </summary>
    private MemoryStream buffer;
    private PdfContentWriter writer;
    /// <summary>
    /// When true, the dictionary gets a second numeric entry: WriteBody fills it with the unencoded
    /// buffer length, WriteIndirect with the encoded length.
    /// </summary>
    private readonly bool writeExtraLength;
    private PdfResources resources;
    public StreamObjectWriter(DocumentContext2 A_0): this(A_0, false)
    {
    }
    public StreamObjectWriter(DocumentContext2 A_0, bool A_1): base(A_0)
    {
        this.writeExtraLength = A_1;
        this.buffer = new MemoryStream();
        this.writer = new PdfContentWriter(this.buffer);
    }
    internal Stream OutputStream
    {
        get
        {
            return this.buffer;
        }
    }
    /// <summary>
    /// Writes X and Y as two numbers separated by a newline, with no operator after them.
    /// </summary>
    internal void WritePoint(PointF A_0)
    {
        this.writer.WriteNumber(A_0.X);
        this.writer.WriteNewLine();
        this.writer.WriteNumber(A_0.Y);
    }
    internal void WriteOperator(string A_0)
    {
        this.writer.WriteAscii(A_0);
    }
    internal void WriteOperator(string A_0, object A_1)
    {
        this.writer.WriteFormat(A_0, A_1);
    }
    internal void WriteOperator(string A_0, object A_1, object A_2)
    {
        this.writer.WriteFormatPair(A_0, A_1, A_2);
    }
    public void WriteRaw(string A_0)
    {
        this.writer.WriteLine(A_0);
    }
    internal void WriteRaw(string A_0, object A_1)
    {
        this.writer.WriteFormatLine(A_0, A_1);
    }
    internal void WriteRaw(string A_0, object A_1, object A_2)
    {
        this.writer.WriteFormattedLine(A_0, A_1, A_2);
    }
    internal void WriteName(string A_0)
    {
        this.writer.WriteToken(A_0);
    }
    internal void WriteValue(string A_0, object A_1)
    {
        this.writer.WriteKeyValue(A_0, A_1);
    }
    internal void WriteValue(string A_0, object A_1, object A_2)
    {
        this.writer.WriteKeyValues(A_0, A_1, A_2);
    }
    internal void WriteBytes(byte[] A_0, int A_1, int A_2)
    {
        this.writer.WriteRaw(A_0, A_1, A_2);
    }
    internal void WriteByte(byte A_0)
    {
        this.writer.WriteRawByte(A_0);
    }
    internal void WriteMatrix(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5, string A_6)
    {
        // Each element is formatted with FormatFloat, and the trailing string A_6 is appended
        // after the six numbers, producing one token.
        this.WriteName(string.Format(PdfNamedAction.b("", 9), new object[] { PdfContentWriter.FormatFloat(A_0), PdfContentWriter.FormatFloat(A_1), PdfContentWriter.FormatFloat(A_2), PdfContentWriter.FormatFloat(A_3), PdfContentWriter.FormatFloat(A_4), PdfContentWriter.FormatFloat(A_5), A_6 }));
    }
    internal void WriteMatrix(float[] A_0, string A_1)
    {
        // A_0 must hold at least six elements; only the first six are read.
        this.WriteMatrix(A_0[0], A_0[1], A_0[2], A_0[3], A_0[4], A_0[5], A_1);
    }
    internal void WriteMatrix(Matrix A_0, string A_1)
    {
        // Matrix.Elements returns m11, m12, m21, m22, dx, dy in that order.
        this.WriteMatrix(A_0.Elements, A_1);
    }
    internal void WriteText(string A_0)
    {
        this.writer.WriteEscapedText(A_0);
    }
    internal void WriteBytes(byte[] A_0)
    {
        this.writer.WriteEscapedBytes(A_0);
    }
    /// <summary>
    /// Hook for subclasses to add dictionary entries; it runs after BeginDictionary and before the
    /// length entries.
    /// </summary>
    internal virtual void WriteContent(PdfWriter2 A_0)
    {
        return;
    }
    public void WriteBody(PdfWriter2 A_0)
    {
        // Starts as the raw buffer and is replaced by the encoded copy when resources exist, so
        // the length written below is the size of the bytes actually emitted.
        MemoryStream data = this.buffer;
        if (this.Resources != null)
        {
            data = this.Resources.Encode(this.buffer);
        }
        A_0.WriteObjectHeader(this);
        A_0.BeginDictionary();
        this.WriteContent(A_0);
        A_0.WriteEntry(PdfNamedAction.b("", 9), (float)data.Length);
        if (this.writeExtraLength)
        {
            A_0.WriteEntry(PdfNamedAction.b("", 9), (float)this.buffer.Length);
        }
        if (this.Resources != null)
        {
            this.Resources.WriteParameters(A_0);
        }
        A_0.EndDictionary();
        A_0.WriteKeyword(PdfNamedAction.b("", 9));
        data.WriteTo(A_0.GetStream());
        A_0.WriteKeyword(PdfNamedAction.b("", 9));
        A_0.EndObject();
        // When no encoding replaced data, buffer and data are the same stream, disposed twice.
        this.buffer.Dispose();
        data.Dispose();
        // With the buffer null, a second WriteBody call would reach a null stream, so this path
        // writes the object once.
        this.buffer = null;
        data = null;
    }
    public void WriteIndirect(PdfWriter2 A_0)
    {
        MemoryStream data = this.buffer;
        if (this.Resources != null)
        {
            data = this.Resources.Encode(this.buffer);
        }
        A_0.WriteObjectHeader(this);
        A_0.BeginDictionary();
        this.WriteContent(A_0);
        A_0.WriteEntry(PdfNamedAction.b("", 1), (float)data.Length);
        if (this.writeExtraLength)
        {
            A_0.WriteEntry(PdfNamedAction.b("", 1), (float)data.Length);
        }
        if (this.Resources != null)
        {
            this.Resources.WriteParameters(A_0);
        }
        A_0.EndDictionary();
        A_0.WriteKeyword(PdfNamedAction.b("", 1));
        // The shared encoder is bound to this object before Encrypt runs on the encoded data,
        // which is then copied to the output.
        PdfStreamEncoder encoder = this.context.GetOptions().GetEncoder();
        encoder.SetObject(this);
        encoder.Encrypt(data);
        data.WriteTo(A_0.GetStream());
        A_0.WriteKeyword(PdfNamedAction.b("", 1));
        A_0.EndObject();
    }
    public override void Write(PdfWriter2 A_0)
    {
        // Any non-null encryption setting routes output through WriteIndirect; otherwise WriteBody
        // writes the encoded data as is.
        if (this.context.GetOptions().GetEncryption() != null)
        {
            this.WriteIndirect(A_0);
            return;
        }
        this.WriteBody(A_0);
    }
    /// <summary>
    /// Subclasses return true to take the filter from GetFilter instead of GetDefaultFilter.
    /// </summary>
    protected virtual bool UsesFilter
    {
        get
        {
            return false;
        }
    }
    protected PdfResources Resources
    {
        get
        {
            // Created on first access from the current filter type and compression level; later
            // option changes do not affect an existing instance.
            if (this.resources == null)
            {
                this.resources = PdfResources.Create(this.FilterType, this.context.GetOptions().GetCompressionLevel());
            }
            return this.resources;
        }
    }
    /// <summary>
    /// Replaces the lazily created resources; passing null makes the next access create a new
    /// instance.
    /// </summary>
    protected void SetResources(PdfResources A_0)
    {
        this.resources = A_0;
    }
    private PdfFilterType FilterType
    {
        get
        {
            if (this.UsesFilter)
            {
                return this.context.GetOptions().GetFilter();
            }
            return this.context.GetOptions().GetDefaultFilter();
        }
    }
}
