/*
 * Provides an abstract text sink that routes every write overload into one abstract Write(char[],
 * int, int, EscapeOptions) that subclasses implement. Single chars, code points and strings are
 * first copied into the shared EncodeBuffer, which every call reuses, so its contents only hold
 * until the next write. The ITextSink entry points pass the options last stored by WithOptions.
 * The direct overloads that take no options pass null instead.
 */
using System;
internal abstract class HtmlEscapingWriter : ITextSink, System.IDisposable {
    /// <summary>
    /// Set only by WithOptions and read by the two ITextSink Write methods; it stays null until
    /// WithOptions is called.
    /// </summary>
    private EscapeOptions escapeOptions;

    internal abstract void Flush();

    internal abstract void Write(char[] buffer, int index, int count, EscapeOptions options);

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract bool HasOutput();

    protected virtual void ReleaseResources() {
    }

    void ITextSink.Write(int codePoint) {
        Write(codePoint, escapeOptions);
    }

    void ITextSink.Write(char[] buffer, int index, int count) {
        Write(buffer, index, count, escapeOptions);
    }

    /// <summary>
    /// Keeps the options for every later ITextSink write until the next call, and returns this same
    /// object so setting options and writing can share one expression.
    /// </summary>
    internal ITextSink WithOptions(EscapeOptions options) {
        escapeOptions = options;
        return this;
    }

    void System.IDisposable.Dispose() {
        ReleaseResources();
        System.GC.SuppressFinalize(this);
    }

    internal void Write(char value) {
        Write(value, (EscapeOptions)null);
    }

    internal void WriteCodePoint(int codePoint) {
        Write(codePoint, (EscapeOptions)null);
    }

    /// <summary>
    /// Passes text.Length, so a null string throws NullReferenceException before anything is
    /// written.
    /// </summary>
    internal virtual void Write(string text) {
        Write(text, 0, text.Length, (EscapeOptions)null);
    }

    internal void Write(char value, EscapeOptions options) {
        // Overwrites the first slot of the shared buffer, so nothing an earlier call left there
        // survives.
        EncodeBuffer[0] = value;
        Write(EncodeBuffer, 0, 1, options);
    }

    internal void Write(int codePoint, EscapeOptions options) {
        int length = 1;
        // Values above 65535 need two UTF-16 units, so they become a high and a low surrogate and
        // length becomes 2; smaller values fit in one char.
        if (codePoint > 65535) {
            EncodeBuffer[0] = CharClassifier.GetHighSurrogate(codePoint);
            EncodeBuffer[1] = CharClassifier.GetLowSurrogate(codePoint);
            length = 2;
        } else {
            EncodeBuffer[0] = (char) codePoint;
        }

        // With CharStreamDecoder options, every code point except the five listed is written as a
        // numeric character reference. For example, 233 becomes "&#233;". The five listed values
        // fall through to the normal buffer write.
        if (codePoint != 34 && codePoint != 38 && codePoint != 60 && codePoint != 62 && codePoint != 160 && options is CharStreamDecoder) {
            // Goes through the virtual string overload with null options, which copies the
            // reference text into EncodeBuffer over the chars prepared above.
            this.Write(string.Format("&#{0};", codePoint));
            return;
        }

        this.Write(EncodeBuffer, 0, length, options);
    }

    internal void Write(string text, EscapeOptions options) {
        Write(text, 0, text.Length, options);
    }

    internal void WriteRawChars(char[] buffer, int index, int count) {
        Write(buffer, index, count, (EscapeOptions)null);
    }

    internal void Write(string text, int index, int count) {
        Write(text, index, count, (EscapeOptions)null);
    }

    internal void Write(string text, int index, int count, EscapeOptions options) {
        // Grows to twice the requested count when too small, e.g. 300 chars on the 128-char buffer
        // gives 600; it never shrinks.
        if (EncodeBuffer.Length < count) {
            EncodeBuffer = new char[count * 2];
        }

        text.CopyTo(index, EncodeBuffer, 0, count);
        Write(EncodeBuffer, 0, count, options);
    }

    [System.Runtime.CompilerServices.SpecialName]
    bool ITextSink.IsClosed() {
        // Always reports the sink as open.
        return false;
    }

    /// <summary>
    /// Starts at 128 chars and is replaced by a larger array whenever a string write needs more
    /// room.
    /// </summary>
    internal char[] EncodeBuffer = new char[128];

    protected HtmlEscapingWriter() {
    }
}
