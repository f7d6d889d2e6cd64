internal partial class ContentStreamWriter2 : PdfObject {
    public ContentStreamWriter2(PdfWriterContext context) : this(context, false) { }
    /// <summary>
    /// Buffers all content in memory until Write is called; writeDecodedLength makes
    /// WriteStreamObject emit a second /Length entry holding the size of the buffer before
    /// encoding.
    /// </summary>
    public ContentStreamWriter2(PdfWriterContext context, bool writeDecodedLength) : base(context) {
        nuq = writeDecodedLength;
        // The formatter created next wraps this buffer, so every Write* call below ends up here.
        nuo = new System.IO.MemoryStream();
        nup = new PdfNumberFormatter(nuo);
    }
    /// <summary>
    /// Returns the live buffer, which is disposed and set to null once WriteStreamObject has run,
    /// so afterwards this returns null.
    /// </summary>
    internal System.IO.Stream ContentStream {
        get { return nuo; }
    }
    /// <summary>
    /// Writes X, then the formatter's no-argument call, then Y.
    /// </summary>
    internal void WritePoint(System.Drawing.PointF point) {
        nup.actx(point.X);
        nup.acty();
        nup.actx(point.Y);
    }
    internal void WriteOperator(string text) {
        nup.actz(text);
    }
    internal void WriteOperator(string format, object arg0) {
        nup.actx(format, arg0);
    }
    internal void WriteOperator(string format, object arg0, object arg1) {
        nup.actx(format, arg0, arg1);
    }
    public void WriteCommand(string text) {
        nup.actx(text);
    }
    internal void WriteCommand(string format, object arg0) {
        nup.actw(format, arg0);
    }
    internal void WriteCommand(string format, object arg0, object arg1) {
        nup.actw(format, arg0, arg1);
    }
    internal void WriteRaw(string text) {
        nup.actv(text);
    }
    internal void WriteOperator2(string format, object arg0) {
        nup.actz(format, arg0);
    }
    internal void WriteOperator2(string format, object arg0, object arg1) {
        nup.actz(format, arg0, arg1);
    }
    internal void WriteBytes(byte[] buffer, int offset, int count) {
        nup.actw(buffer, offset, count);
    }
    internal void WriteByte(byte value) {
        nup.actw(value);
    }
    /// <summary>
    /// Formats the six values with the static formatter and writes them, followed by the operator,
    /// as one space-separated string; for example (1, 0, 0, 1, 10, 20, "cm") gives the formatted
    /// forms of 1 0 0 1 10 20 followed by cm.
    /// </summary>
    internal void WriteMatrix(float m11, float m12, float m21, float m22, float dx, float dy, string op) {
        WriteRaw(string.Format("{0} {1} {2} {3} {4} {5} {6}", new object[] { PdfNumberFormatter.actw(m11), PdfNumberFormatter.actw(m12), PdfNumberFormatter.actw(m21), PdfNumberFormatter.actw(m22), PdfNumberFormatter.actw(dx), PdfNumberFormatter.actw(dy), op }));
    }
    /// <summary>
    /// The array needs at least six elements, or the indexing throws.
    /// </summary>
    internal void WriteMatrix(float[] elements, string op) {
        WriteMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5], op);
    }
    /// <summary>
    /// GDI+ Matrix.Elements returns m11, m12, m21, m22, dx, dy in that order, which matches the
    /// parameter order above.
    /// </summary>
    internal void WriteMatrix(System.Drawing.Drawing2D.Matrix matrix, string op) {
        WriteMatrix(matrix.Elements, op);
    }
    internal void WriteCommand2(string text) {
        nup.actw(text);
    }
    internal void WriteBytes(byte[] buffer) {
        nup.actw(buffer);
    }
    /// <summary>
    /// Hook for subclasses to add dictionary entries; it runs after the dictionary opens and before
    /// /Length is written.
    /// </summary>
    internal virtual void WriteResources(ContentWriter writer) { }
    /// <summary>
    /// Encodes the buffer if there is an encoder, writes the dictionary with resources, length and
    /// encoder entries, then the bytes between stream and endstream, and finally disposes both
    /// buffers, so it can run only once per instance.
    /// </summary>
    public void WriteStreamObject(ContentWriter writer) {
        System.IO.MemoryStream stream;
        // Without an encoder the raw buffer is written as is, so stream and nuo are the same
        // object.
        if (Encoder == null) {
            stream = nuo;
        } else {
            stream = Encoder.__n5feceb66ffc86f38d952786c(nuo);
        }
        writer.akci(this);
        writer.acub();
        WriteResources(writer);
        // Length is taken from the stream actually written out, which is the encoded one when an
        // encoder exists.
        writer.actw("/Length", (float) stream.Length);
        if (nuq) {
            writer.actw("/Length", (float) nuo.Length);
        }
        if (Encoder != null) {
            Encoder.__n5feceb66ffc86f38d952786c(writer);
        }
        writer.acuc();
        writer.actz("stream");
        stream.WriteTo(writer.actu());
        writer.actz("endstream");
        writer.akcj();
        nuo.Dispose();
        stream.Dispose();
        // Clearing the field is what makes ContentStream return null afterwards.
        nuo = null;
    }
    /// <summary>
    /// Follows the same dictionary layout as WriteStreamObject, but passes the encoded bytes
    /// through the security handler before writing them.
    /// </summary>
    public void WriteFilteredStreamObject(ContentWriter writer) {
        System.IO.MemoryStream stream;
        if (Encoder == null) {
            stream = nuo;
        } else {
            stream = Encoder.__n5feceb66ffc86f38d952786c(nuo);
        }
        writer.akci(this);
        writer.acub();
        WriteResources(writer);
        writer.actw("/Length", (float) stream.Length);
        if (nuq) {
            writer.actw("/Length", (float) stream.Length);
        }
        if (Encoder != null) {
            Encoder.__n5feceb66ffc86f38d952786c(writer);
        }
        writer.acuc();
        writer.actz("stream");
        StandardSecurityHandler securityHandler = nuh.asiw();
        // The key is prepared for this object first, and only then is the encoded stream
        // encrypted.
        securityHandler.PrepareObjectKey(this);
        securityHandler.EncryptStream(stream);
        stream.WriteTo(writer.actu());
        writer.actz("endstream");
        writer.akcj();
    }
    /// <summary>
    /// Uses the encrypting path when the context's anys() result is non-null, and the plain path
    /// otherwise.
    /// </summary>
    public override void Write(ContentWriter writer) {
        if (nuh.asip().anys() != null) {
            WriteFilteredStreamObject(writer);
        } else {
            WriteStreamObject(writer);
        }
    }
    protected virtual bool IsCompressed {
        get { return false; }
    }
    /// <summary>
    /// Created lazily from FilterType and a context setting, then cached; setting null, or a null
    /// result from the factory, makes the next get call the factory again.
    /// </summary>
    protected PdfEncoder Encoder {
        get {
            if (nur == null) {
                nur = PdfEncoder.__n5feceb66ffc86f38d952786c(FilterType, nuh.asip().anye());
            }
            return nur;
        }
        set {
            nur = value;
        }
    }
    /// <summary>
    /// Compressed subclasses take their filter from anyk(), and all others from anyj().
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType FilterType {
        get {
            if (IsCompressed) {
                return nuh.asip().anyk();
            }
            return nuh.asip().anyj();
        }
    }
}
