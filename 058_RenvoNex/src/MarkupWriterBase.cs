/*
 * Adapts CharSink to an abstract writer whose subclasses supply WriteCore, FlushBuffer and
 * IsActive. Every Write overload copies its characters into the shared CharBuffer and hands them
 * to WriteCore together with an ITextScanner. The two CharSink methods pass the scanner stored by
 * SetScanner, and the other overloads pass the caller's scanner or null. WriteCodePoint splits
 * code points above 65535 into a surrogate pair, and when the scanner is a DecoderContext it
 * writes most code points as numeric character references. Disposing calls the virtual Flush,
 * which does nothing here.
 */
using System;

internal abstract class MarkupWriterBase : CharSink, System.IDisposable
{
    private ITextScanner scanner;

    internal abstract void FlushBuffer();

    internal abstract void WriteCore(char[] A_0, int A_1, int A_2, ITextScanner A_3);

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract bool IsActive();

    protected virtual void Flush()
    {
    }

    void CharSink.Write(int A_0)
    {
        WriteCodePoint(A_0, scanner);
    }

    void CharSink.Write(char[] A_0, int A_1, int A_2)
    {
        WriteCore(A_0, A_1, A_2, scanner);
    }

    /// <summary>
    /// Returns the writer itself, so the scanner can be set and the result used as a CharSink in
    /// one expression; the scanner then applies to both CharSink.Write methods.
    /// </summary>
    internal CharSink SetScanner(ITextScanner A_0)
    {
        this.scanner = A_0;

        return this;
    }

    void System.IDisposable.Dispose()
    {
        this.Flush();

        System.GC.SuppressFinalize(this);
    }

    internal void Write(char A_0)
    {
        this.Write(A_0, null);
    }

    internal void WriteCodePoint(int A_0)
    {
        this.WriteCodePoint(A_0, null);
    }

    internal virtual void Write(string A_0)
    {
        this.Write(A_0, 0, A_0.Length, null);
    }

    internal void Write(char A_0, ITextScanner A_1)
    {
        // CharBuffer is reused by every write, so the next write overwrites what WriteCore was
        // given.
        this.CharBuffer[0] = A_0;
        this.WriteCore(CharBuffer, 0, 1, A_1);
    }

    internal void WriteCodePoint(int A_0, ITextScanner A_1)
    {
        if (A_0 <= 65535)
        {
            this.CharBuffer[0] = (char)A_0;
        }
        else
        {
            this.CharBuffer[0] = CharClassifier.ToHighSurrogate(A_0);
            this.CharBuffer[1] = CharClassifier.ToLowSurrogate(A_0);
        }

        // Every code point except 34, 38, 60, 62 and 160 becomes a numeric character reference
        // when the scanner is a DecoderContext. Those five are left for WriteCore, which receives
        // the scanner. For example, 233 is written as "&#233;".
        if (A_0 != 34 && A_0 != 38 && A_0 != 60 && A_0 != 62 && A_0 != 160 && A_1 is DecoderContext)
        {
            // The reference goes through Write(string), which passes a null scanner, so WriteCore
            // receives it unchanged and it is not converted a second time.
            this.Write(string.Format("&#{0};", A_0));
            return;
        }

        // A surrogate pair needs two slots: 0x1F600 fills CharBuffer[0] and CharBuffer[1] and is
        // written with length 2.
        this.WriteCore(CharBuffer, 0, A_0 > 65535 ? 2 : 1, A_1);
    }

    internal void Write(string A_0, ITextScanner A_1)
    {
        this.Write(A_0, 0, A_0.Length, A_1);
    }

    internal void WriteRaw(char[] A_0, int A_1, int A_2)
    {
        this.WriteCore(A_0, A_1, A_2, null);
    }

    internal void Write(string A_0, int A_1, int A_2)
    {
        this.Write(A_0, A_1, A_2, null);
    }

    internal void Write(string A_0, int A_1, int A_2, ITextScanner A_3)
    {
        // A buffer that is too small is replaced by one twice the requested length, e.g. 200
        // characters replace the 128-slot buffer with 400 slots; the old contents are not kept.
        if (CharBuffer.Length < A_2)
        {
            this.CharBuffer = new char[A_2 * 2];
        }

        A_0.CopyTo(A_1, this.CharBuffer, 0, A_2);
        this.WriteCore(CharBuffer, 0, A_2, A_3);
    }

    /// <summary>
    /// Callers that check IsFull on this sink always see room.
    /// </summary>
    bool CharSink.IsFull()
    {
        return false;
    }
    /// <summary>
    /// Starts at 128 slots and is shared by all write paths; WriteCodePoint needs at least two
    /// slots for a surrogate pair.
    /// </summary>
    internal char[] CharBuffer = new char[128];
}
