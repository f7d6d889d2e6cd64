/*
 * Wraps a writable stream as a sink for PDF output. Strings and char arrays are UTF-8 encoded and
 * written as bytes. Numbers are wrapped in PdfNumber, which writes itself back through this
 * writer, and objects are also handed this writer to write themselves. When the stream cannot both
 * read and seek, the writer counts bytes itself and reports Position and Length from those
 * counters. Otherwise it asks the stream.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex;

using LanvoDex.Actions;

internal class PdfEncryptingWriter : IPdfWriter, IDisposable {
    private System.IO.Stream stream;
    private LanvoDex.PdfDocumentBase document;
    /// <summary>
    /// True when the stream lacks read or seek support; Position and Length then come from the
    /// counters.
    /// </summary>
    private bool tracksPosition;
    private long position;
    private long length;


    internal PdfEncryptingWriter(System.IO.Stream stream) {
        int key = 7;
        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        if (!stream.CanWrite) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        this.stream = stream;
        if (!stream.CanRead || !stream.CanSeek) {
            tracksPosition = true;
        }
    }

    public void Dispose() {
        CloseStream();
    }

    internal void CloseStream() {
        // The null check makes a second Dispose a no-op. Afterwards BaseStream returns null, so
        // any later write throws.
        if (stream != null) {
            this.stream.Flush();
            this.stream = null;
        }
    }

    public LanvoDex.PdfDocumentBase Document

    {
        get
        {
            return document;
        }
        set {
            int key = 16;
            if (value == null) {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            document = value;
        }
    }

    public long Position {
        get {
            if (tracksPosition) {
                return position;
            }
            return stream.Position;
        }
        set {
            int key = 4;
            if (value < 0L) {
                throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            stream.Position = value;
        }
    }

    public long Length {
        get {
            if (tracksPosition) {
                return length;
            }
            return stream.Length;
        }
    }

    public void WriteTo(PdfObject2 pdfObject) {
        pdfObject.__n4e07408562bedb8b60ce05c1(this);
    }

    public void WriteInteger(long value) {
        PdfNumber number = new PdfNumber(value);
        number.aeed(this);
    }

    public void WriteFloat(float value) {
        PdfNumber number = new PdfNumber(value);
        number.aeed(this);
    }

    public void WriteString(string text) {
        // Byte count can exceed character count: "é" encodes to 2 bytes, and the counters advance
        // by 2.
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
        WriteBytes(bytes);
    }

    public void WriteChars(char[] chars) {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(chars);
        WriteBytes(bytes);
    }

    public void WriteBytes(byte[] data) {
        System.IO.Stream output = BaseStream();
        int count = data.Length;
        // Both counters advance by the byte count of each call whether or not they are used.
        // Writing 3 bytes and then 5 leaves both at 8.
        length += count;
        position += count;
        output.Write(data, 0, count);
    }

    internal System.IO.Stream BaseStream() {
        System.IO.Stream output = this.stream;
        return output;
    }
}
