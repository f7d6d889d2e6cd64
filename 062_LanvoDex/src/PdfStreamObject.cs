/// <summary>
/// Collects PDF stream content in an in-memory buffer through many small writing helpers, then
/// writes it out as a stream object with its dictionary. Write picks between two output paths by
/// checking whether the owner's catalog returns a non-null value from ᜇ. Both paths run the buffer
/// through a filter that GetEncoder creates lazily, and whose type depends on IsEncoded. The second
/// path also passes the filtered bytes to the owner's security handler before they are copied out.
/// All content must be written before Write is called.
/// </summary>
internal class PdfStreamObject : PdfObject2
{
    /// <summary>
    /// Every helper below appends here through contentWriter. WriteStreamObject disposes this
    /// buffer and sets it to null, so the object supports only one such write.
    /// </summary>
    private System.IO.MemoryStream contentStream;

    private PdfStreamWriter contentWriter;

    /// <summary>
    /// When true, a second entry is added under the same key as the first entry written after
    /// WriteContent.
    /// </summary>
    private readonly bool writeLengthEntry;

    /// <summary>
    /// Stays null until GetEncoder creates it. SetEncoder can replace it, and a null replacement
    /// makes the next GetEncoder call rebuild it.
    /// </summary>
    private PdfStreamFilter encoder;

    public PdfStreamObject(FontContext2 context)
        : this(context, false)
    {
    }

    public PdfStreamObject(FontContext2 context, bool writeLength)
        : base(context)
    {
        writeLengthEntry = writeLength;
        contentStream = new System.IO.MemoryStream();
        contentWriter = new PdfStreamWriter(contentStream);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.IO.Stream GetContentStream()
    {
        return contentStream;
    }

    /// <summary>
    /// Writes X, a space, then Y, with no trailing separator, so callers must add their own spacing
    /// before the next token.
    /// </summary>
    internal void WritePoint(System.Drawing.PointF point)
    {
        contentWriter.WriteReal(point.X);
        contentWriter.WriteSpace();
        contentWriter.WriteReal(point.Y);
    }

    internal void WriteName(string text)
    {
        contentWriter.WriteRaw(text);
    }

    internal void WriteNamedValue(string format, object value)
    {
        contentWriter.WriteFormat(format, value);
    }

    internal void WriteNamedValues(string format, object value1, object value2)
    {
        contentWriter.WriteFormat(format, value1, value2);
    }

    public void WriteRaw(string text)
    {
        contentWriter.WriteTextLine(text);
    }

    internal void WriteEntry(string format, object value)
    {
        contentWriter.WriteTextFormat(format, value);
    }

    internal void WriteEntryPair(string format, object value1, object value2)
    {
        contentWriter.WriteTextFormat(format, value1, value2);
    }

    internal void WriteOperator(string text)
    {
        contentWriter.WriteLine(text);
    }

    internal void WriteKeyValue(string format, object value)
    {
        contentWriter.WriteFormatLine(format, value);
    }

    internal void WriteKeyValuePair(string format, object value1, object value2)
    {
        contentWriter.WriteFormatLine(format, value1, value2);
    }

    internal void WriteByteRange(byte[] buffer, int offset, int count)
    {
        contentWriter.WriteBytes(buffer, offset, count);
    }

    internal void WriteByte(byte value)
    {
        contentWriter.WriteByte(value);
    }

    /// <summary>
    /// Each coefficient goes through PdfStreamWriter.FormatReal first. The formatted values and the
    /// operator are then placed by one format string and written as a single line.
    /// </summary>
    internal void WriteMatrix(float a, float b, float c, float d, float e, float f, string op)
    {
        WriteOperator(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("忳朴㜸㼺ㆼ\u330e\u3370㢂崄愆倈ァハ꺌궎﶐Ғ客ぜ앞뢤鮦駨䜪⿬뾮㺰Ყ䦺’ⱔ뺖店ᇜ⁞Ⅰ扢䑤㙦Ҩ旪뒬", 15), new object[] { PdfStreamWriter.FormatReal(a), PdfStreamWriter.FormatReal(b), PdfStreamWriter.FormatReal(c), PdfStreamWriter.FormatReal(d), PdfStreamWriter.FormatReal(e), PdfStreamWriter.FormatReal(f), op }));
    }

    /// <summary>
    /// Requires at least six elements. Indexes 0 to 5 map in order to a through f.
    /// </summary>
    internal void WriteMatrix(float[] elements, string op)
    {
        WriteMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5], op);
    }

    internal void WriteMatrix(System.Drawing.Drawing2D.Matrix matrix, string op)
    {
        // Matrix.Elements returns m11, m12, m21, m22, dx, dy, which line up with a to f.
        WriteMatrix(matrix.Elements, op);
    }

    internal void WriteString(string text)
    {
        contentWriter.WriteAscii(text);
    }

    internal void WriteBytes(byte[] buffer)
    {
        contentWriter.WriteRawBytes(buffer);
    }

    /// <summary>
    /// Hook for subclasses to add their own dictionary entries. It runs after the dictionary is
    /// opened and before the length entry is written.
    /// </summary>
    internal virtual void WriteContent(CrossReferenceWriter output)
    {
    }

    public void WriteStreamObject(CrossReferenceWriter output)
    {
        // Without an encoder, data is the buffer itself. With one, it is the encoded copy, and the
        // length entry reports that encoded size.
        System.IO.MemoryStream data = contentStream;
        if (GetEncoder() != null)
        {
            data = GetEncoder().Encode(contentStream);
        }
        // The offset is recorded before anything is written, so the cross-reference entry points
        // at the start of this object.
        output.RecordObjectOffset(this);
        output.ᜉ();
        WriteContent(output);
        output.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("處敜挜渞瑠", 19), (float)data.Length);
        if (writeLengthEntry)
        {
            output.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("處敜挜渞瑠", 19), (float)contentStream.Length);
        }
        if (GetEncoder() != null)
        {
            GetEncoder().WriteFilterName(output);
        }
        output.ᜈ();
        output.ᜂ(LanvoDex.Actions.PdfNamedAction.DecryptString("忳朴㜸㼺ㆼ", 19));
        data.WriteTo(output.ᜇ());
        output.ᜂ(LanvoDex.Actions.PdfNamedAction.DecryptString("忳朴㜸㼺ㆼ", 19));
        output.WriteXrefHeader();
        // When no encoder exists, data and contentStream are the same MemoryStream. Disposing it
        // twice is harmless.
        contentStream.Dispose();
        data.Dispose();
        contentStream = null;
    }

    public void WriteFilteredStream(CrossReferenceWriter output)
    {
        System.IO.MemoryStream data = contentStream;
        if (GetEncoder() != null)
        {
            data = GetEncoder().Encode(contentStream);
        }
        output.RecordObjectOffset(this);
        output.ᜉ();
        WriteContent(output);
        output.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("處敜挜渞瑠", 4), (float)data.Length);
        if (writeLengthEntry)
        {
            output.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("處敜挜渞瑠", 4), (float)data.Length);
        }
        if (GetEncoder() != null)
        {
            GetEncoder().WriteFilterName(output);
        }
        output.ᜈ();
        output.ᜂ(LanvoDex.Actions.PdfNamedAction.DecryptString("忳朴㜸㼺ㆼ", 4));
        // The handler receives this object before EncryptStream is given data. All of this happens
        // after the dictionary is closed and before the bytes are copied between the two keyword
        // writes.
        PdfRc4SecurityHandler security = owner.Metadata();
        security.SetDocumentId(this);
        security.EncryptStream(data);
        data.WriteTo(output.ᜇ());
        output.ᜂ(LanvoDex.Actions.PdfNamedAction.DecryptString("忳朴㜸㼺ㆼ", 4));
        output.WriteXrefHeader();
    }

    /// <summary>
    /// The catalog check decides whether the security handler takes part in writing this stream.
    /// </summary>
    public override void Write(CrossReferenceWriter output)
    {
        if (owner.Catalog().ᜇ() != null)
        {
            WriteFilteredStream(output);
        }
        else
        {
            WriteStreamObject(output);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected virtual bool IsEncoded()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected PdfStreamFilter GetEncoder()
    {
        // Built once from the catalog's filter type and ᜍ, then reused by every later call.
        if (encoder == null)
        {
            encoder = PdfStreamFilter.Create(GetFilterType(), owner.Catalog().ᜍ());
        }
        return encoder;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected void SetEncoder(PdfStreamFilter value)
    {
        encoder = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType GetFilterType()
    {
        // IsEncoded is false in this class, so the base class always uses myq. Only overriding
        // subclasses reach ᜅ.
        if (IsEncoded())
        {
            return owner.Catalog().ᜅ();
        }
        return owner.Catalog().myq();
    }
}
