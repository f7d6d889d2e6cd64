/*
 * Finds every object header of the form "number generation obj" by scanning the stream from its
 * first byte. It maps each object number to an ObjectEntry of type Normal holding the offset where
 * the number starts. ReadObjectTable moves through the bytes with a two-byte window of previous
 * and current. The small character-class helpers decide where a number may start and where it
 * ends. The stream position is saved first and restored at the end, so a caller can run the scan
 * in the middle of other reads.
 */
using System.IO;
using System.Collections.Generic;

internal class ObjectTableReader
{
    private Stream stream;
    private PdfDocumentReader reader;

    public ObjectTableReader(Stream stream, PdfDocumentReader reader)
    {
        this.stream = stream;
        this.reader = reader;
    }

    /// <summary>
    /// The PDF whitespace set; a number only counts as a header start when one of these bytes comes
    /// before it, so digits inside a token such as "/F12" are skipped.
    /// </summary>
    private bool IsWhitespace(int value)
    {
        char ch = (char) value;
        switch (ch)
        {
            case '\0':
            case '\t':
            case '\n':
            case '\f':
            case '\r':
            case ' ':
                return true;
        }
        return false;
    }

    /// <summary>
    /// Checks the byte after "obj". Whitespace, '&lt;' and '[' are accepted, so "obj&lt;&lt;" and
    /// "obj[" match, but a longer word such as "object" does not.
    /// </summary>
    private bool IsDelimiter(int value)
    {
        char ch = (char) value;
        switch (ch)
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
        }
        return false;
    }

    private bool IsDigit(int value)
    {
        char ch = (char) value;
        switch (ch)
        {
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only space and tab are allowed between the parts, so the number, generation and keyword must
    /// be on one line.
    /// </summary>
    private bool IsBlank(int value)
    {
        char ch = (char) value;
        return (ch == ' ') || (ch == '\t');
    }

    internal Dictionary<long, PdfDocumentReader.ObjectEntry> ReadObjectTable()
    {
        string number = null;
        long savedPosition = this.stream.Position;
        Dictionary<long, PdfDocumentReader.ObjectEntry> objectReferences = new Dictionary<long, PdfDocumentReader.ObjectEntry>();
        this.stream.Seek((long) 0L, SeekOrigin.Begin);
        int previous = this.stream.ReadByte();
        int current = this.stream.ReadByte();
        long objectOffset = 0L;
        long objectNumber = 0L;
        int generation = 0;
        long candidateOffset = 0L;
        while ((previous >= 0) && (current >= 0))
        {
            objectOffset = 0L;
            objectNumber = 0L;
            generation = 0;
            candidateOffset = 0L;
            // Moves forward until a whitespace byte is followed by a digit. Because both bytes
            // must be greater than zero, the loop also stops at a NUL byte or at end of stream.
            while ((previous > 0) && (current > 0) && !(this.IsWhitespace(previous) && this.IsDigit(current)))
            {
                previous = current;
                current = this.stream.ReadByte();
            }
            if (this.IsDigit(current))
            {
                // ReadByte has already moved Position past the current byte, so subtracting one
                // gives the offset of the first digit.
                objectOffset = this.stream.Position - 1L;
                number = ((char) current).ToString();
                previous = current;
                current = this.stream.ReadByte();
                while (this.IsDigit(current))
                {
                    number = string.Concat(number, (char) current);
                    previous = current;
                    current = this.stream.ReadByte();
                }
                // The object number must fit in a long and must be followed by a space or tab.
                if (this.IsBlank(current) && long.TryParse(number, out objectNumber))
                {
                    previous = current;
                    current = this.stream.ReadByte();
                    while (this.IsBlank(current))
                    {
                        previous = current;
                        current = this.stream.ReadByte();
                    }
                    bool readGeneration = true;
                    while (readGeneration)
                    {
                        readGeneration = false;
                        if (!this.IsDigit(current))
                        {
                            break;
                        }
                        // Keeps this number's offset in case it turns out to be the object number
                        // of a later header.
                        candidateOffset = this.stream.Position - 1L;
                        number = ((char) current).ToString();
                        previous = current;
                        current = this.stream.ReadByte();
                        while (this.IsDigit(current))
                        {
                            number = string.Concat(number, (char) current);
                            previous = current;
                            current = this.stream.ReadByte();
                        }
                        if (!this.IsBlank(current) || !int.TryParse(number, out generation))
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
                        // The short-circuit means the three extra bytes are read only when current
                        // is 'o'.
                        if ((current == 0x6f) && (((ushort) this.stream.ReadByte()) == 0x62) && (((ushort) this.stream.ReadByte()) == 0x6a) && this.IsDelimiter((ushort) this.stream.ReadByte()))
                        {
                            PdfDocumentReader.ObjectEntry entry = new PdfDocumentReader.ObjectEntry(PdfDocumentReader.ObjectType.Normal, objectOffset, null, this.reader);
                            // The indexer overwrites an existing key, so the last header for an
                            // object number in the file wins.
                            objectReferences[objectNumber] = entry;
                        }
                        else if (this.IsDigit(current))
                        {
                            // Moves the window one number to the right. For "3 7 0 obj", the pair
                            // 3,7 is not followed by "obj", so 7 at its own offset becomes the
                            // object number, 0 is read as its generation, and entry 7 is recorded.
                            objectOffset = candidateOffset;
                            objectNumber = generation;
                            readGeneration = true;
                        }
                    }
                }
            }
            previous = current;
            current = (ushort) this.stream.ReadByte();
        }
        // Restores the caller's position, which was saved before the scan moved to offset zero.
        this.stream.Seek(savedPosition, SeekOrigin.Begin);
        return objectReferences;
    }
}
