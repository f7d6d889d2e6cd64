/*
 * Scans a whole stream byte by byte for headers made of a number, blanks, a second number, blanks,
 * "obj" and a delimiter byte. It maps each first number to an ObjectReference that holds the
 * offset where that number starts. ReadObjectOffsets seeks to the start and walks the bytes with a
 * two-byte window of previous and current. It puts the caller's position back before returning.
 * The byte-class helpers decide which bytes may come before a number, which may separate the
 * parts, and which may end the keyword.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class ObjectTableReader
{
    /// <summary>
    /// Read from offset 0 by ReadObjectOffsets, which calls Seek on it, so the stream must support
    /// seeking.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// Passed into each ObjectReference the scan creates.
    /// </summary>
    private ObjectDocument document;

    public ObjectTableReader(Stream stream, ObjectDocument document)
    {
        this.stream = stream;
        this.document = document;
    }

    private bool IsWhiteSpace(int value)
    {
        switch ((char)value)
        {
            case '\0':
            case '\t':
            case '\n':
            case '\f':
            case '\r':
            case ' ':
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Bytes accepted right after "obj": the whitespace set plus '&lt;' and '[', so "obj&lt;&lt;"
    /// and "obj[" both match.
    /// </summary>
    private bool IsDelimiter(int value)
    {
        switch ((char)value)
        {
            case '\0':
            case '\t':
            case '\n':
            case '\f':
            case '\r':
            case ' ':
            case '<':
            case '[':
                return true;

            default:
                return false;
        }
    }

    private bool IsDigit(int value)
    {
        char ch = (char)value;
        return ch >= '0' && ch <= '9';
    }

    /// <summary>
    /// Only tab and space may separate the numbers and the keyword, so a header broken across lines
    /// is not matched.
    /// </summary>
    private bool IsBlank(int value)
    {
        char ch = (char)value;
        return ch == '\t' || ch == ' ';
    }

    /// <summary>
    /// The second number is checked but not kept. Example: for "\n12 0 obj&lt;&lt;" the result maps
    /// 12 to the offset of '1'.
    /// </summary>
    internal Dictionary<long, ObjectDocument.ObjectReference> ReadObjectOffsets()
    {
        long savedPosition = this.stream.Position;
        Dictionary<long, ObjectDocument.ObjectReference> offsets = new Dictionary<long, ObjectDocument.ObjectReference>();
        this.stream.Seek(0L, SeekOrigin.Begin);
        int previous = this.stream.ReadByte();
        int current = this.stream.ReadByte();
        string digits = null;

        while (previous >= 0 && current >= 0)
        {
            long objectOffset = 0L;
            int objectNumber = 0;
            int nextNumber = 0;
            long nextOffset = 0L;

            // Slides the window until a whitespace byte is followed by a digit; a NUL byte or the
            // end of the stream also stops it, because neither is above zero.
            while (previous > 0 && current > 0 && !(this.IsWhiteSpace(previous) && this.IsDigit(current)))
            {
                previous = current;
                current = this.stream.ReadByte();
            }

            if (this.IsDigit(current))
            {
                // Position is already one past the byte just read, so subtracting one gives the
                // offset of the first digit.
                objectOffset = this.stream.Position - 1L;
                digits = ((char)current).ToString();
                previous = current;
                current = this.stream.ReadByte();
                while (this.IsDigit(current))
                {
                    digits = digits + (char)current;
                    previous = current;
                    current = this.stream.ReadByte();
                }

                // int.TryParse fails on digit runs too long for an int, and such a run is skipped.
                if (this.IsBlank(current) && int.TryParse(digits, out objectNumber))
                {
                    previous = current;
                    current = this.stream.ReadByte();
                    while (this.IsBlank(current))
                    {
                        previous = current;
                        current = this.stream.ReadByte();
                    }

                    // Loops so that, in a run such as " 5 7 0 obj ", the pair right before the
                    // keyword wins. 5 and 7 fail because '0' is not 'o', the pair shifts to 7 and
                    // 0, and 7 is stored at the offset of '7'.
                    while (this.IsDigit(current))
                    {
                        nextOffset = this.stream.Position - 1L;
                        digits = ((char)current).ToString();
                        previous = current;
                        current = this.stream.ReadByte();
                        while (this.IsDigit(current))
                        {
                            digits = digits + (char)current;
                            previous = current;
                            current = this.stream.ReadByte();
                        }

                        if (!this.IsBlank(current) || !int.TryParse(digits, out nextNumber))
                        {
                            break;
                        }

                        previous = current;
                        current = this.stream.ReadByte();
                        while (this.IsBlank(current))
                        {
                            previous = current;
                            current = this.stream.ReadByte();
                        }

                        // Each comparison runs only if the one before it matched; the extra reads
                        // move the stream past "bj" and the delimiter without updating current.
                        if (current == 'o'
                            && (ushort)this.stream.ReadByte() == 'b'
                            && (ushort)this.stream.ReadByte() == 'j'
                            && this.IsDelimiter((ushort)this.stream.ReadByte()))
                        {
                            ObjectDocument.ObjectReference reference = new ObjectDocument.ObjectReference(ObjectDocument.ObjectType.Normal, objectOffset, null, this.document);
                            // Indexer assignment, so a repeated object number keeps the last
                            // offset found.
                            offsets[(long)objectNumber] = reference;
                            break;
                        }

                        objectOffset = nextOffset;
                        objectNumber = nextNumber;
                    }
                }
            }

            previous = current;
            current = (ushort)this.stream.ReadByte();
        }

        this.stream.Seek(savedPosition, SeekOrigin.Begin);
        return offsets;
    }
}
