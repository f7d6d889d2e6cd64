/*
 * Collects page content in an in-memory buffer through a DataWriter2, then emits it as one stream
 * object through a PdfWriter. The Write* helpers forward values in call order, so operators and
 * operands must be issued in the order they should appear. Write picks a plain or an encrypted
 * path; both may first run the buffer through a lazily built PdfFilter, and the plain path then
 * releases the buffer.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ContentStream : PdfResource
{
    /// <summary>
    /// Receives everything the Write* helpers emit until the stream object is written; it is null
    /// after WriteStreamObject.
    /// </summary>
    private MemoryStream buffer;
    private DataWriter2 dataWriter;
    /// <summary>
    /// When true, the writers add a second length entry after the stored length.
    /// </summary>
    private bool writeDecodedLength;
    /// <summary>
    /// Cached filter, filled on the first read of Compressor unless it was set earlier.
    /// </summary>
    private PdfFilter compressor;

    public ContentStream(PdfPageContext context) : this(context, false)
    {
    }

    public ContentStream(PdfPageContext context, bool writeDecodedLength) : base(context)
    {
        this.writeDecodedLength = writeDecodedLength;
        this.buffer = new MemoryStream();
        this.dataWriter = new DataWriter2(this.buffer);
    }

    /// <summary>
    /// Returns the same buffer the helpers write to, so direct writes interleave with theirs in
    /// order.
    /// </summary>
    internal Stream Output
    {
        get { return this.buffer; }
    }

    internal void WritePoint(PointF point)
    {
        // Writes X, then aabe, then Y; swapping the calls would swap the coordinates in the
        // output.
        this.dataWriter.aabd(point.X);
        this.dataWriter.aabe();
        this.dataWriter.aabd(point.Y);
    }

    internal void WriteText(string text)
    {
        this.dataWriter.aabf(text);
    }

    internal void WriteTextWithOperand(string text, object operand)
    {
        this.dataWriter.aabd(text, operand);
    }

    internal void WriteTextWithOperands(string text, object operand1, object operand2)
    {
        this.dataWriter.aabd(text, operand1, operand2);
    }

    public void WriteOperator(string op)
    {
        this.dataWriter.aabd(op);
    }

    internal void WriteOperatorWithOperand(string op, object operand)
    {
        this.dataWriter.aabc(op, operand);
    }

    internal void WriteOperatorWithOperands(string op, object operand1, object operand2)
    {
        this.dataWriter.aabc(op, operand1, operand2);
    }

    internal void WriteRaw(string text)
    {
        this.dataWriter.aabb(text);
    }

    internal void WriteRawWithOperand(string text, object operand)
    {
        this.dataWriter.aabf(text, operand);
    }

    internal void WriteRawWithOperands(string text, object operand1, object operand2)
    {
        this.dataWriter.aabf(text, operand1, operand2);
    }

    internal void WriteBytesRange(byte[] data, int offset, int count)
    {
        this.dataWriter.aabc(data, offset, count);
    }

    internal void WriteByte(byte value)
    {
        this.dataWriter.aabc(value);
    }

    internal void WriteMatrix(float m11, float m12, float m21, float m22, float dx, float dy, string op)
    {
        // Each of the six values passes through DataWriter2.aabc before formatting, and op is the
        // last argument.
        this.WriteRaw(string.Format("", new object[] { DataWriter2.aabc(m11), DataWriter2.aabc(m12), DataWriter2.aabc(m21), DataWriter2.aabc(m22), DataWriter2.aabc(dx), DataWriter2.aabc(dy), op }));
    }

    internal void WriteMatrixArray(float[] elements, string op)
    {
        // elements must hold at least six values in the order m11, m12, m21, m22, dx, dy, which is
        // the layout Matrix.Elements returns.
        this.WriteMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5], op);
    }

    internal void WriteTransform(Matrix matrix, string op)
    {
        this.WriteMatrixArray(matrix.Elements, op);
    }

    internal void WriteName(string name)
    {
        this.dataWriter.aabc(name);
    }

    internal void WriteData(byte[] data)
    {
        this.dataWriter.aabc(data);
    }

    internal virtual void WriteContent(PdfWriter writer)
    {
    }

    public void WriteStreamObject(PdfWriter writer)
    {
        MemoryStream data = this.buffer;
        // Compression runs before any header is written because data.Length, written below, has to
        // be the length of the bytes actually stored.
        if (this.Compressor != null)
        {
            data = this.Compressor.__n5feceb66ffc86f38d952786c(this.buffer);
        }
        writer.agnq(this);
        writer.aabh();
        // Subclass entries go between aabh and aabi, alongside the length and filter entries.
        this.WriteContent(writer);
        writer.aabc("", (float) data.Length);
        if (this.writeDecodedLength)
        {
            // Uses the uncompressed buffer length, so with a filter this differs from data.Length
            // above.
            writer.aabc("", (float) this.buffer.Length);
        }
        if (this.Compressor != null)
        {
            this.Compressor.__n5feceb66ffc86f38d952786c(writer);
        }
        writer.aabi();
        writer.aabf("");
        data.WriteTo(writer.aaba());
        writer.aabf("");
        writer.agnr();
        // With no filter, data and buffer are the same MemoryStream, and disposing it twice is
        // harmless; nulling buffer means a later call or a read of Output finds no content.
        this.buffer.Dispose();
        data.Dispose();
        this.buffer = null;
    }

    public void WriteEncodedStream(PdfWriter writer)
    {
        MemoryStream data = this.buffer;
        if (this.Compressor != null)
        {
            data = this.Compressor.__n5feceb66ffc86f38d952786c(this.buffer);
        }
        writer.agnq(this);
        writer.aabh();
        this.WriteContent(writer);
        writer.aabc("", (float) data.Length);
        if (this.writeDecodedLength)
        {
            writer.aabc("", (float) data.Length);
        }
        if (this.Compressor != null)
        {
            this.Compressor.__n5feceb66ffc86f38d952786c(writer);
        }
        writer.aabi();
        writer.aabf("");
        // The handler is given this object first, and data is encrypted only after the length
        // entries are already written.
        StandardSecurityHandler security = PdfRuntime.antq();
        security.SetDocumentId(this);
        security.EncryptStream(data);
        data.WriteTo(writer.aaba());
        writer.aabf("");
        writer.agnr();
    }

    public override void Write(PdfWriter writer)
    {
        // A non-null ajty() result selects the encrypted path; otherwise the plain path runs,
        // which also disposes the buffer.
        if (PdfRuntime.antj().ajty() != null)
        {
            this.WriteEncodedStream(writer);
            return;
        }
        this.WriteStreamObject(writer);
    }

    protected virtual bool ShouldCompress
    {
        // Subclasses override this to choose the ajtq filter type instead of ajtp.
        get { return false; }
    }

    protected PdfFilter Compressor
    {
        get
        {
            if (this.compressor == null)
            {
                // Built from FilterType and a runtime setting on first read, so the writers' null
                // checks see whatever this factory returned.
                this.compressor = PdfFilter.__n5feceb66ffc86f38d952786c(this.FilterType, PdfRuntime.antj().ajtk());
            }
            return this.compressor;
        }
        set
        {
            this.compressor = value;
        }
    }

    private PdfFilterType FilterType
    {
        get
        {
            if (this.ShouldCompress)
            {
                return PdfRuntime.antj().ajtq();
            }
            return PdfRuntime.antj().ajtp();
        }
    }
}
