/*
 * Builds an object index by scanning a whole stream for headers made of two numbers and the
 * keyword obj, without reading any stored table. ReadObjectIndex does the scan and uses the
 * character-class helpers to find where tokens start and end. It saves the stream position first
 * and restores it afterwards, so the caller's read position is unchanged.
 */
using System.Collections.Generic;
using System.IO;

internal class StreamIndexReader
{
    private Stream stream;
    private CrossReferenceTable crossReferenceTable;
    public StreamIndexReader(Stream stream, CrossReferenceTable crossReferenceTable)
    {
        this.stream = stream;
        this.crossReferenceTable = crossReferenceTable;
    }

    private bool IsWhitespace(int value)
    {
        char c = (char)value;
        switch (c)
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
    /// Adds '&lt;' and '[' to the whitespace set, so obj also counts when a dictionary or array
    /// opener follows it directly.
    /// </summary>
    private bool IsDelimiter(int value)
    {
        char c = (char)value;
        switch (c)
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
        char c = (char)value;
        return c >= '0' && c <= '9';
    }

    /// <summary>
    /// Only spaces and tabs may separate the parts of a header; a line break between them ends the
    /// match.
    /// </summary>
    private bool IsSpaceOrTab(int value)
    {
        char c = (char)value;
        if (c != ' ' && c != '\t')
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Maps each object number to an entry holding the offset of its first digit; when a number
    /// appears in several headers, the last one found wins. The generation is parsed but not
    /// stored.
    /// </summary>
    internal Dictionary<long, CrossReferenceTable.CrossReferenceEntry> ReadObjectIndex()
    {
        long position = this.stream.Position;
        Dictionary<long, CrossReferenceTable.CrossReferenceEntry> dictionary = new Dictionary<long, CrossReferenceTable.CrossReferenceEntry>();
        // The scan always starts at offset 0, whatever the current position, with previous and
        // current acting as a two-byte window.
        this.stream.Seek(0L, SeekOrigin.Begin);
        int previous = this.stream.ReadByte();
        int current = this.stream.ReadByte();
        long offset = 0L;
        long objectNumber = 0L;
        int generation = 0;
        long candidateOffset = 0L;
        string text = null;
        while (previous >= 0 && current >= 0)
        {
            offset = 0L;
            objectNumber = 0L;
            generation = 0;
            candidateOffset = 0L;
            // A number may start only where a digit directly follows whitespace, so digits inside
            // words are skipped; a byte of zero or less also ends this skip.
            while (previous > 0 && current > 0 && !(this.IsWhitespace(previous) && this.IsDigit(current)))
            {
                previous = current;
                current = this.stream.ReadByte();
            }
            if (this.IsDigit(current))
            {
                // ReadByte has already moved past this digit, hence the minus one.
                offset = this.stream.Position - 1L;
                text = string.Concat((char)current);
                previous = current;
                current = this.stream.ReadByte();
                while (this.IsDigit(current))
                {
                    text += (char)current;
                    previous = current;
                    current = this.stream.ReadByte();
                }
                if (this.IsSpaceOrTab(current) && long.TryParse(text, out objectNumber))
                {
                    previous = current;
                    current = this.stream.ReadByte();
                    while (this.IsSpaceOrTab(current))
                    {
                        previous = current;
                        current = this.stream.ReadByte();
                    }
                    // Slides over runs of numbers: for "12 0 7 0 obj" the first pair finds 7
                    // instead of obj, so the window shifts to 0 and 7, then to 7 and 0, which obj
                    // follows, and object 7 is recorded at the offset of the 7.
                    while (this.IsDigit(current))
                    {
                        candidateOffset = this.stream.Position - 1L;
                        text = string.Concat((char)current);
                        previous = current;
                        current = this.stream.ReadByte();
                        while (this.IsDigit(current))
                        {
                            text += (char)current;
                            previous = current;
                            current = this.stream.ReadByte();
                        }
                        if (!this.IsSpaceOrTab(current) || !int.TryParse(text, out generation))
                        {
                            break;
                        }
                        previous = current;
                        current = this.stream.ReadByte();
                        while (this.IsSpaceOrTab(current))
                        {
                            previous = current;
                            current = this.stream.ReadByte();
                        }
                        // 111, 98 and 106 are the ASCII codes of o, b and j, and each comparison
                        // reads one more byte.
                        if (current == 111 && (ushort)this.stream.ReadByte() == 98 && (ushort)this.stream.ReadByte() == 106 && this.IsDelimiter((ushort)this.stream.ReadByte()))
                        {
                            CrossReferenceTable.CrossReferenceEntry value = new CrossReferenceTable.CrossReferenceEntry(CrossReferenceTable.ObjectType.Normal, offset, null, this.crossReferenceTable);
                            dictionary[objectNumber] = value;
                            break;
                        }
                        if (!this.IsDigit(current))
                        {
                            break;
                        }
                        offset = candidateOffset;
                        // The last number read becomes the object number, and its position becomes
                        // the offset.
                        objectNumber = generation;
                    }
                }
            }
            previous = current;
            current = (ushort)this.stream.ReadByte();
        }
        this.stream.Seek(position, SeekOrigin.Begin);
        return dictionary;
    }
}
