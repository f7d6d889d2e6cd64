/*
 * Exposes a CompressionEngine as a forward-only Stream: every constructor creates an engine over
 * the given stream with the Deflate option, and Read, Write and Flush pass straight to it.
 * Settings and counters are forwarded to engine fields, and the setters refuse to run after
 * disposal. Seeking, setting the length and reading Length throw NotSupportedException, while
 * Position only reports a counter chosen by the engine's PositionMode. Static helpers build a
 * temporary instance over a MemoryStream to compress or decompress a whole string or byte array in
 * one call.
 */
using System;
using System.IO;


internal class MemoryBackedStream : Stream {

    internal CompressionEngine engine;
    internal Stream baseStream;
    private bool disposed;

    /// <summary>
    /// The shorter constructors fill in ResolveResult.Default as the level and false for leaveOpen.
    /// </summary>
    public MemoryBackedStream(Stream stream, PaneState mode)
        : this(stream, mode, ResolveResult.Default, false) {}

    public MemoryBackedStream(Stream stream, PaneState mode, bool leaveOpen) : this(stream, mode, ResolveResult.Default, leaveOpen) {}

    public MemoryBackedStream(Stream stream, PaneState mode, ResolveResult level) : this(stream, mode, level, false) {}

    public MemoryBackedStream(Stream stream, PaneState mode, ResolveResult level, bool leaveOpen) {

        // baseStream keeps the caller's stream; the engine receives the same stream together with
        // leaveOpen.
        baseStream = stream;
        engine = new CompressionEngine(stream, mode, level, EngineOptions.Deflate, leaveOpen);
    }

    public virtual EventKind2 Configuration {
        get {
            return engine.adkc;
        }

        set {
            if (disposed) {
                throw new ObjectDisposedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䣖줘늚农㽐岍", 17));
            }
            engine.adkc = value;
        }
    }

    public int BufferSize {
        get {
            return engine.adki;
        }

        set {
            if (disposed) {
                throw new ObjectDisposedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䣖줘늚农㽈岉束貢貝䖰䠲", 18));
            }
            // The buffer size can only change while engine.adkh is still null, and it must be at
            // least 1024; the message is formatted with the rejected value and 1024.
            if (engine.adkh != null) {
                throw new StorageException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䣖줘늚农㽈岉束약䖯䠱", 18));
            }
            if (value < 1024) {
                throw new StorageException(string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u43fd줷늧冿㽞岶束솸䖁䠀䢂\u9648䤆婈騊槌沎辐깒푔닖䉘\u19da", 18), value, 1024));
            }
            engine.adki = value;
        }
    }

    public BlockTable2 Metadata {
        get {
            return engine.adkl;
        }

        set {
            if (disposed) {
                throw new ObjectDisposedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䣖줘늚农㽋岈束", 6));
            }
            engine.adkl = value;
        }
    }

    /// <summary>
    /// InputLength and OutputLength read the same two engine counters that Position chooses
    /// between.
    /// </summary>
    public virtual long InputLength {
        get { return engine.adka.araq; }
    }

    public virtual long OutputLength {
        get { return engine.adka.arau; }
    }

    /// <summary>
    /// The engine is closed only on an explicit dispose, and the disposed flag stops a second call
    /// from closing it again; base.Dispose sits in finally so it runs even if Close throws.
    /// </summary>
    protected override void Dispose(bool disposing) {
        try {
            if (!disposed) {
                if (disposing && engine != null) {
                    engine.Close();
                }
                disposed = true;
            }
        }
        finally {
            base.Dispose(disposing);
        }
    }

    public override bool CanRead {
        get {
            if (disposed) {
                throw new ObjectDisposedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䣖줘늚农㽋岈束", 11));
            }
            return engine.adkk.CanRead;
        }
    }

    public override bool CanSeek {
        get { return false; }
    }

    public override bool CanWrite {
        get {
            if (disposed) {
                throw new ObjectDisposedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䣖줘늚农㽋岈束", 8));
            }
            return engine.adkk.CanWrite;
        }
    }

    public override void Flush() {
        if (disposed) {
            throw new ObjectDisposedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䣖줘늚农㽋岈束", 19));
        }
        engine.Flush();
    }

    public override long Length {
        get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Reader mode reports engine.adka.araq, Writer mode reports engine.adka.arau and any other
    /// mode reports 0; unlike most members, this getter does not check for disposal.
    /// </summary>
    public override long Position {
        get {
            switch (engine.adkb) {
                case CompressionEngine.PositionMode.Reader:
                    return engine.adka.araq;
                case CompressionEngine.PositionMode.Writer:
                    return engine.adka.arau;
                default:
                    return 0;
            }
        }

        set { throw new NotSupportedException(); }
    }

    public override int Read(byte[] buffer, int offset, int count) {
        if (disposed) {
            throw new ObjectDisposedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䣖줘늚农㽋岈束", 8));
        }
        return engine.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin) {
        throw new NotSupportedException();
    }

    public override void SetLength(long value) {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count) {
        if (disposed) {
            throw new ObjectDisposedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䣖줘늚农㽋岈束", 8));
        }
        engine.Write(buffer, offset, count);
    }

    /// <summary>
    /// Compresses at ResolveResult.BestCompression into an in-memory buffer and returns its bytes
    /// through ToArray, which copies the whole buffer whatever the stream position.
    /// </summary>
    public static byte[] CompressString(string contents) {
        using (var ms = new MemoryStream()) {
            Stream stream = new MemoryBackedStream(ms, PaneState.Compress, ResolveResult.BestCompression);
            CompressionEngine.__n5feceb66ffc86f38d952786c(contents, stream);
            return ms.ToArray();
        }
    }

    public static byte[] CompressBytes(byte[] contents) {
        using (var ms = new MemoryStream()) {
            Stream stream = new MemoryBackedStream(ms, PaneState.Compress, ResolveResult.BestCompression);
            CompressionEngine.adkx(contents, stream);
            return ms.ToArray();
        }
    }

    /// <summary>
    /// The decompressing stream reads from a MemoryStream over the same array that is also passed
    /// to the engine helper.
    /// </summary>
    public static string DecompressToString(byte[] contents) {
        using (var ms = new MemoryStream(contents)) {
            Stream stream = new MemoryBackedStream(ms, PaneState.Decompress);
            return CompressionEngine.__n6b86b273ff34fce19d6b804e(contents, stream);
        }
    }

    public static byte[] DecompressBytes(byte[] body) {
        using (var ms = new MemoryStream(body)) {
            Stream stream = new MemoryBackedStream(ms, PaneState.Decompress);
            return CompressionEngine.__n5feceb66ffc86f38d952786c(body, stream);
        }
    }
}
