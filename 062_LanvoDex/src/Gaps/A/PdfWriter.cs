// The PDF file writer the object model saves through (PdfObject.Accept, PdfCrossTable, PdfFileWriter,
// PdfNorvoTor/PdfLoadedDocument saving): `new PdfWriter(stream)`. Its copy in 062's
// com.solrivik.pdfc.j_decompiled.cs (there named PdfStreamWriter, a name the build gives to the content
// stream writer) is not compiled; this class takes its members, plus the names its other callers use.
// 062's src/PdfWriter.cs (an FDF container nothing calls) stays out of the build (LanvoDex.Front.props).
using System;
using System.IO;
using System.Text;
using LanvoDex;

internal class PdfWriter : IPdfWriter, IDisposable
{
    private Stream stream;
    private PdfDocumentBase document;
    private bool trackPosition;
    private long position;
    private long length;

    internal PdfWriter(Stream output)
    {
        int num = 7;
        if (output == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", num));
        }
        if (!output.CanWrite)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", num), LanvoDex.Actions.PdfNamedAction.DecryptString("", num));
        }
        stream = output;
        if (!output.CanRead || !output.CanSeek)
        {
            trackPosition = true;
        }
    }

    public void Dispose()
    {
        Close();
    }

    internal void Close()
    {
        if (stream != null)
        {
            stream.Flush();
            stream = null;
        }
    }

    public PdfDocumentBase Document
    {
        get { return document; }
        set { SetDocument(value); }
    }

    public PdfDocumentBase Document2()
    {
        return document;
    }

    public void SetDocument(PdfDocumentBase value)
    {
        int num = 7;
        if (value == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", num));
        }
        document = value;
    }

    public long Position
    {
        get { return Position2(); }
    }

    public long Position2()
    {
        if (trackPosition)
        {
            return position;
        }
        return stream.Position;
    }

    public void Seek(long offset)
    {
        int num = 14;
        if (offset < 0L)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", num), LanvoDex.Actions.PdfNamedAction.DecryptString("", num));
        }
        stream.Position = offset;
    }

    public long Length
    {
        get { return Length3(); }
    }

    public long Length3()
    {
        if (trackPosition)
        {
            return length;
        }
        return stream.Length;
    }

    public void WriteEncoded(PdfObject value)
    {
        value.Accept(this);
    }

    public void WriteInteger(long value)
    {
        PdfNumber number = new PdfNumber(value);
        ((PdfObject)number).Accept(this);
    }

    public void WriteNumber(float value)
    {
        PdfNumber number = new PdfNumber(value);
        ((PdfObject)number).Accept(this);
    }

    public void WriteName(string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        WriteBytes(bytes);
    }

    public void WriteString(string value)
    {
        WriteName(value);
    }

    public void WriteChars(char[] value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        WriteBytes(bytes);
    }

    public void WriteBytes(byte[] data)
    {
        int num = data.Length;
        length += num;
        position += num;
        stream.Write(data, 0, num);
    }

    internal Stream GetBaseStream()
    {
        return stream;
    }

    // The names 024's PdfCrossTable uses (lined up by use: ᜄ position, ᜅ length, ᜁ seek, ᜆ document,
    // ᜂ the stream, ᜀ writes text).
    internal long ᜄ() { return Position2(); }
    internal long ᜅ() { return Length3(); }
    internal void ᜁ(long offset) { Seek(offset); }
    internal PdfDocumentBase ᜆ() { return document; }
    internal Stream ᜂ() { return stream; }
    internal void ᜀ(string text) { WriteName(text); }
    internal void ᜀ(byte[] data) { WriteBytes(data); }
}
