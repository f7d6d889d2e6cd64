/*
 * Scans a whole stream byte by byte for text shaped as a number, spaces or tabs, a second number,
 * spaces or tabs, then "obj" and a delimiter byte. Each match maps the first number to an
 * ObjectParser.ObjectEntry that records the byte offset where that number starts. ReadEntryTable
 * drives the scan, and the small predicates classify single byte values for it. The stream must be
 * seekable, since the scan starts from offset zero and then restores the caller's position. The
 * parser given to the constructor is only passed on to each entry created.
 */
using System.Collections.Generic;
using System.IO;

internal class StreamIndexReader
{
    Stream stream;

    ObjectParser parser;


    public StreamIndexReader(Stream A_0,ObjectParser A_1)
	{
        stream = A_0;
        parser = A_1;
	}
    /// <summary>
    /// Vertical tab (11) is excluded on purpose, so it does not count as a separator before a
    /// number.
    /// </summary>
    private bool IsWhitespace(int A_0)
    {
        char ch = (char)A_0;
        switch (ch)
        {
            case (char)13:
            case (char)12:
            case (char)10:
            case (char)0:
            case (char)9:
                return true;
            case (char)11:
                return false;
            default:
                return ch == (char)32;
        }
    }

    /// <summary>
    /// Bytes accepted right after the "obj" keyword: the whitespace set without vertical tab, plus
    /// '&lt;' and '['.
    /// </summary>
    private bool IsObjectDelimiter(int A_0)
    {
        switch ((char)A_0)
        {
            case (char)13:
            case (char)12:
            case (char)10:
            case (char)0:
            case (char)9:
            case (char)32:
            case (char)60:
            case (char)91:
                return true;
            default:
                return false;
        }
    }

    private bool IsDigit(int A_0)
    {
        switch ((char)A_0)
        {
            case (char)48:
            case (char)49:
            case (char)50:
            case (char)51:
            case (char)52:
            case (char)53:
            case (char)54:
            case (char)55:
            case (char)56:
            case (char)57:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Only these two bytes may separate the numbers of a header, so a line break between them
    /// drops the candidate.
    /// </summary>
    private bool IsSpaceOrTab(int A_0)
    {
        char ch = (char)A_0;
        return (ch == (char)9 || ch == (char)32);
    }

    /// <summary>
    /// A later header with the same object number overwrites the earlier entry, so the last
    /// occurrence in the stream wins. The generation number is parsed and checked but not stored in
    /// the entry.
    /// </summary>
    internal Dictionary<long, ObjectParser.ObjectEntry> ReadEntryTable()
    {
        long startPosition = stream.Position;
        Dictionary<long, ObjectParser.ObjectEntry> dictionary = new Dictionary<long, ObjectParser.ObjectEntry>();
        stream.Seek((long)0, SeekOrigin.Begin);
        int previous = stream.ReadByte();
        int current = stream.ReadByte();
        long objectOffset = 0L;
        long objectNumber = 0L;
        int generation = 0;
        long generationOffset = 0L;
        string str = string.Empty;
        bool retry = false;

        while (previous >= 0 && current >= 0)
        {
            objectOffset = 0L;
            objectNumber = 0L;
            generation = 0;
            generationOffset = 0L;

            // Moves forward to a digit that follows a whitespace byte. A zero byte or end of
            // stream in either slot also ends this skip, and then nothing is read on this pass.
            while (previous > 0 && current > 0 && !(IsWhitespace(previous) && IsDigit(current)))
            {
                previous = current;
                current = stream.ReadByte();
            }

            if (IsDigit(current))
            {
                // The digit has already been consumed, so its offset is one less than Position.
                objectOffset = stream.Position - 1L;
                str = "" + ((char)current);
                previous = current;
                current = stream.ReadByte();
                while (IsDigit(current))
                {
                    str = str + ((char)current);
                    previous = current;
                    current = stream.ReadByte();
                }

                if (IsSpaceOrTab(current) && long.TryParse(str, out objectNumber))
                {
                    // The digit run contains only '0' to '9', so parsing cannot fail on format. A
                    // very long run can still overflow long, which drops the candidate.
                    previous = current;
                    current = stream.ReadByte();
                    while (IsSpaceOrTab(current))
                    {
                        previous = current;
                        current = stream.ReadByte();
                    }

                    // Runs again only when a third number follows in place of "obj", so the window
                    // can slide forward by one number.
                    retry = true;
                    while (retry)
                    {
                        retry = false;
                        if (!IsDigit(current))
                        {
                            break;
                        }

                        generationOffset = stream.Position - 1L;
                        str = "" + ((char)current);
                        previous = current;
                        current = stream.ReadByte();
                        while (IsDigit(current))
                        {
                            str = str + ((char)current);
                            previous = current;
                            current = stream.ReadByte();
                        }

                        // A generation too long for int fails TryParse and drops the candidate.
                        if (!IsSpaceOrTab(current) || !int.TryParse(str, out generation))
                        {
                            break;
                        }

                        previous = current;
                        current = stream.ReadByte();
                        while (IsSpaceOrTab(current))
                        {
                            previous = current;
                            current = stream.ReadByte();
                        }

                        // Matches the bytes 'o', 'b', 'j' and then a delimiter. On a mismatch the
                        // extra bytes read here are not rewound, so scanning continues after them.
                        if (current == 0x6f
                            && (ushort)stream.ReadByte() == 0x62
                            && (ushort)stream.ReadByte() == 0x6a
                            && IsObjectDelimiter((ushort)stream.ReadByte()))
                        {
                            ObjectParser.ObjectEntry entry = new ObjectParser.ObjectEntry(ObjectParser.ObjectType.Normal, objectOffset, null, parser);
                            dictionary[objectNumber] = entry;
                        }
                        else if (IsDigit(current))
                        {
                            // Example: "12 0 7 0 obj" first tries 12/0 and meets '7'. It retries
                            // with 0/7, meets '0', and then 7/0 matches, giving object 7 at the
                            // offset of '7'.
                            objectOffset = generationOffset;
                            objectNumber = (long)generation;
                            retry = true;
                        }
                    }
                }
            }

            // Moves on one byte so the next pass does not test the same failed spot again.
            previous = current;
            current = (ushort)stream.ReadByte();
        }

        // Puts the stream back where the caller left it, so the scan has no visible effect on
        // position.
        stream.Seek(startPosition, SeekOrigin.Begin);
        return dictionary;
    }

}
