/*
 * Reads and writes a binary block of document properties: a header of three 16-bit values followed
 * by eighteen length-prefixed UTF-16 strings, of which nine are kept and the rest are skipped.
 * Parse walks the buffer with one shared index through ReadText and SkipText, and HasBytes
 * bounds-checks each step. ToBytes writes the same order back, with empty strings in the skipped
 * slots. The two must stay in step: adding or removing a string on one side shifts every later
 * field on the other.
 */
using System;
using System.IO;

internal class DocumentProperties
{
    /// <summary>
    /// These defaults are what ToBytes writes when Parse has not run or has returned early.
    /// </summary>
    private ushort signature = 0xffff;
    private ushort headerSize = 18;
    private ushort options;
    private string title;
    private string author;
    private string subject;
    private string keywords;
    private string publisher;
    private string version;
    private string description;
    private string caption;
    private string shortName;

    internal string Title
    {
        get { return title; }
        set { title = value; }
    }
    internal string Author
    {
        get { return author; }
        set { author = value; }
    }
    internal string Subject
    {
        get { return subject; }
        set { subject = value; }
    }
    internal string Keywords
    {
        get { return keywords; }
        set { keywords = value; }
    }
    internal string Publisher
    {
        get { return publisher; }
        set { publisher = value; }
    }
    internal string Version
    {
        get { return version; }
        set { version = value; }
    }
    internal string Description
    {
        get { return description; }
        set { description = value; }
    }
    internal string Caption
    {
        get { return caption; }
        set { caption = value; }
    }
    internal string ShortName
    {
        get { return shortName; }
        set { shortName = value; }
    }

    internal DocumentProperties()
    {
    }

    internal void Parse(byte[] source)
    {
        // Forty-two bytes is the smallest well-formed block: 6 header bytes plus eighteen 2-byte
        // counts of zero. Shorter input leaves every field unchanged.
        if (source.Length < 42)
        {
            return;
        }
        int index = 0;
        signature = EscherRecordBase.ReadUInt16(source, index);
        index += 2;
        headerSize = EscherRecordBase.ReadUInt16(source, index);
        index += 2;
        options = EscherRecordBase.ReadUInt16(source, index);
        index += 2;
        SkipText(source, ref index);
        title = ReadText(source, ref index);
        author = ReadText(source, ref index);
        subject = ReadText(source, ref index);
        keywords = ReadText(source, ref index);
        SkipText(source, ref index);
        publisher = ReadText(source, ref index);
        version = ReadText(source, ref index);
        description = ReadText(source, ref index);
        caption = ReadText(source, ref index);
        // Seven unused strings precede the short name
        for (int i = 0; i < 7; i++)
        {
            SkipText(source, ref index);
        }
        // If an earlier string was truncated, index was set to source.Length, so this check also
        // stops parsing there.
        if (!HasBytes(source, index, 2))
        {
            return;
        }
        ushort cchString = EscherRecordBase.ReadUInt16(source, index);
        index += 2;
        // A zero count leaves shortName as it was. The index is not advanced because nothing is
        // read after it.
        if (cchString > 0 && HasBytes(source, index, cchString * 2))
        {
            shortName = EscherRecordBase.ReadString(source, index, (ushort)(cchString * 2));
        }
    }

    private static bool HasBytes(byte[] source, int index, int count)
    {
        // Comparing the remaining length with count, rather than index + count with the length,
        // keeps the sum from overflowing. Example: with length 50, index 44 and count 6, 50 - 44 =
        // 6 >= 6, so the result is true.
        return index >= 0 && count >= 0 && index <= source.Length && source.Length - index >= count;
    }

    /// <summary>
    /// The count is in characters, so the payload is twice that in bytes: a count of 3 reads 6
    /// bytes and moves index by 8 in all. On truncated input, index jumps to the end and null is
    /// returned, so every later ReadText and SkipText returns at once.
    /// </summary>
    private static string ReadText(byte[] source, ref int index)
    {
        if (!HasBytes(source, index, 2))
        {
            index = source.Length;
            return null;
        }
        ushort cchString = EscherRecordBase.ReadUInt16(source, index);
        index += 2;
        if (!HasBytes(source, index, cchString * 2))
        {
            index = source.Length;
            return null;
        }
        string value = EscherRecordBase.ReadString(source, index, (ushort)(cchString * 2));
        index += cchString * 2;
        return value;
    }

    /// <summary>
    /// Follows the same walk and end-of-data rule as ReadText but builds no string.
    /// </summary>
    private static void SkipText(byte[] source, ref int index)
    {
        if (!HasBytes(source, index, 2))
        {
            index = source.Length;
            return;
        }
        ushort cchString = EscherRecordBase.ReadUInt16(source, index);
        index += 2;
        if (!HasBytes(source, index, cchString * 2))
        {
            index = source.Length;
            return;
        }
        index += cchString * 2;
    }

    internal byte[] ToBytes()
    {
        MemoryStream memory_stream = new MemoryStream();
        EscherRecordBase.Write(memory_stream, signature);
        EscherRecordBase.Write(memory_stream, headerSize);
        EscherRecordBase.Write(memory_stream, options);
        EscherRecordBase.Write(memory_stream, (ushort)0);
        WriteText(memory_stream, title);
        WriteText(memory_stream, author);
        WriteText(memory_stream, subject);
        WriteText(memory_stream, keywords);
        EscherRecordBase.Write(memory_stream, (ushort)0);
        WriteText(memory_stream, publisher);
        WriteText(memory_stream, version);
        WriteText(memory_stream, description);
        WriteText(memory_stream, caption);
        // Seven empty strings that Parse skips before the short name's count. The
        // eighteen-string layout must match Parse or the fields shift.
        for (int i = 0; i < 7; i++)
        {
            EscherRecordBase.Write(memory_stream, (ushort)0);
        }
        if (String.IsNullOrEmpty(shortName))
        {
            EscherRecordBase.Write(memory_stream, (ushort)0);
        }
        else
        {
            // Longer names are cut to 15 characters, and the cut value is stored back in
            // shortName, so calling ToBytes changes the object.
            if (shortName.Length > 15)
            {
                shortName = shortName.Substring(0, 15);
            }
            EscherRecordBase.Write(memory_stream, shortName);
        }
        // GetBuffer can return more bytes than were written, so only Length bytes are copied.
        byte[] return_array = new Byte[memory_stream.Length];
        Buffer.BlockCopy(memory_stream.GetBuffer(), 0, return_array, 0,
            (int)memory_stream.Length);
        return return_array;
    }

    private static void WriteText(Stream stream, string value)
    {
        // Null and empty are both written as a bare zero count.
        if (String.IsNullOrEmpty(value))
        {
            EscherRecordBase.Write(stream, (ushort)0);
        }
        else
        {
            EscherRecordBase.Write(stream, value);
        }
    }
}
