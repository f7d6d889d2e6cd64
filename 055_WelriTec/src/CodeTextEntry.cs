/*
 * Pairs an integer code with a text string and moves the pair to and from a stream through
 * StreamHelper. The stream constructor reads the code, then the text, and Write emits them in that
 * same order.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class CodeTextEntry
{
    private int code;
    private string text;
    private StreamHelper streamHelper = new StreamHelper();

    internal CodeTextEntry(int code, string text)
    {
        this.code = code;
        this.text = text;
    }

    internal CodeTextEntry(Stream stream)
    {
        // Scratch space for the four bytes of the code.
        byte[] buffer = new byte[4];
        code = streamHelper.ReadInt32(stream, buffer);
        text = streamHelper.ReadString(stream);
    }

    internal int Code
    {
        get { return code; }
    }

    internal string Text
    {
        get { return text; }
    }

    internal void Write(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.GetString("", 10));
        }
        // Code goes before text, matching the order the stream constructor reads them. Unlike
        // Write, that constructor does not check its stream for null.
        streamHelper.Write(stream, code);
        streamHelper.Write(stream, text);
    }
}
