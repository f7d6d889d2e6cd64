using System;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.Exceptions;

/// <summary>
/// Parses the objects of a PDF file (ISO 32000-1, 7.3 objects, 7.5 file structure): direct objects, indirect
/// objects "n g obj ... endobj" with their streams, cross-reference tables with their trailers, cross-reference
/// streams and hybrid files, and startxref. Written from its callers: CrossReferenceTable (024) calls it under
/// the name PdfParser with the obfuscated member names used here; the readable names are those of the 062
/// copy PdfCrossRefReader (Seek, ReadStartXref, ParseXref, ReadObject, ReadChar, SetPosition, ObjectStack,
/// SetSavingMode). It builds the object model the cross table resolves: PdfDictionary, PdfArray, PdfName,
/// PdfString, PdfNumber, PdfBoolean, PdfNullValue, ContentStream, and PdfReference over OptionalContentMembership
/// for "n g R".
/// </summary>
internal class PdfObjectParser
{
    private CrossReferenceTable table;
    private PdfLexer2 lexer;
    private PdfCrossTable crossTable;
    private Stack<IStatusHolder> objectStack = new Stack<IStatusHolder>();
    private bool isSaving;

    public PdfObjectParser(CrossReferenceTable table, PdfLexer2 lexer, PdfCrossTable crossTable)
    {
        if (lexer == null)
        {
            throw new ArgumentNullException("lexer");
        }
        this.table = table;
        this.lexer = lexer;
        this.crossTable = crossTable;
    }

    internal PdfLexer2 Lexer
    {
        get { return this.lexer; }
    }

    /// <summary>Whether the document is being saved while objects are read (set around each resolve by the table).</summary>
    internal bool IsSaving
    {
        get { return this.isSaving; }
    }

    /// <summary>Seek: moves to an offset of the file.</summary>
    internal void ᜀ(long offset)
    {
        this.objectStack.Clear();
        this.lexer.ᜁ(offset);
    }

    /// <summary>SetPosition: moves to a position of the data read (an object stream's data, or the file).</summary>
    internal void ᜃ(long position)
    {
        this.objectStack.Clear();
        this.lexer.ᜁ(position);
    }

    /// <summary>SetSavingMode.</summary>
    internal void ᜀ(bool saving)
    {
        this.isSaving = saving;
    }

    /// <summary>ObjectStack: the containers under construction.</summary>
    internal Stack<IStatusHolder> nul()
    {
        return this.objectStack;
    }

    /// <summary>ReadStartXref: "startxref" followed by the offset of the last cross-reference section (7.5.5).</summary>
    internal long ᜍ()
    {
        string token = this.lexer.ReadToken();
        if (token != "startxref")
        {
            throw new PdfDocumentException("Invalid PDF file: startxref expected");
        }
        long offset;
        if (!long.TryParse(this.lexer.ReadToken(), NumberStyles.Integer, CultureInfo.InvariantCulture, out offset))
        {
            throw new PdfDocumentException("Invalid PDF file: cross-reference offset expected");
        }
        return offset;
    }

    /// <summary>ReadChar: the next non-white character (the 'n' / 'f' of a cross-reference entry).</summary>
    internal char ᜏ()
    {
        int c = this.lexer.SkipWhitespace();
        if (c < 0)
        {
            throw new PdfDocumentException("Unexpected end of file");
        }
        this.lexer.ReadByte();
        return (char)c;
    }

    /// <summary>ReadObject: the next direct object at the current position.</summary>
    internal IStatusHolder ᜑ()
    {
        return ReadObject(this.lexer.ReadToken());
    }

    /// <summary>
    /// ParseXref: reads the cross-reference section at the current position into entries and returns its
    /// trailer: a table "xref" with subsections and "trailer" dictionary (7.5.4, 7.5.5; a hybrid file's
    /// /XRefStm stream is read too, 7.5.8.4), or a cross-reference stream object (7.5.8), which is its own trailer.
    /// </summary>
    internal IStatusHolder ᜀ(Dictionary<long, CrossReferenceTable.CrossReferenceEntry> entries, CrossReferenceTable table)
    {
        long start = this.lexer.Position;
        string token = this.lexer.ReadToken();
        if (token == "xref")
        {
            while (true)
            {
                long position = this.lexer.Position;
                token = this.lexer.ReadToken();
                if (token == "trailer")
                {
                    break;
                }
                if (!IsInteger(token))
                {
                    throw new PdfDocumentException("Invalid cross-reference table");
                }
                this.lexer.Position = position;
                table.ReadXrefSection(this, entries);
            }
            PdfDictionary trailer = ᜑ() as PdfDictionary;
            if (trailer == null)
            {
                throw new PdfDocumentException("Invalid trailer");
            }
            PdfNumber streamOffset = trailer[new PdfName("XRefStm")] as PdfNumber;
            if (streamOffset != null)
            {
                ContentStream xrefStream = ᜁ(streamOffset.IntValue) as ContentStream;
                if (xrefStream != null)
                {
                    table.LoadPackedObjects(xrefStream, entries);
                }
            }
            return trailer;
        }
        if (IsInteger(token))
        {
            ContentStream xrefStream = ᜁ(start) as ContentStream;
            if (xrefStream == null)
            {
                throw new PdfDocumentException("Invalid cross-reference stream");
            }
            table.LoadPackedObjects(xrefStream, entries);
            return xrefStream;
        }
        throw new PdfDocumentException("Invalid cross-reference section");
    }

    /// <summary>ParseObjectAt: the indirect object "n g obj ... endobj" at offset, with its stream data when it has one.</summary>
    internal IStatusHolder ᜁ(long offset)
    {
        ᜀ(offset);
        string number = this.lexer.ReadToken();
        string generation = this.lexer.ReadToken();
        string keyword = this.lexer.ReadToken();
        if (!IsInteger(number) || !IsInteger(generation) || keyword != "obj")
        {
            throw new PdfDocumentException("Invalid object at offset " + offset.ToString(CultureInfo.InvariantCulture));
        }
        IStatusHolder obj = ᜑ();
        PdfDictionary dictionary = obj as PdfDictionary;
        if (dictionary != null)
        {
            long position = this.lexer.Position;
            if (this.lexer.ReadToken() == "stream")
            {
                return ReadStream(dictionary);
            }
            this.lexer.Position = position;
        }
        return obj;
    }

    private IStatusHolder ReadStream(PdfDictionary dictionary)
    {
        // "stream" is followed by CRLF or LF (7.3.8.1).
        int c = this.lexer.ReadByte();
        if (c == 13)
        {
            if (this.lexer.PeekByte() == 10)
            {
                this.lexer.ReadByte();
            }
        }
        else if (c != 10)
        {
            this.lexer.Position--;
        }
        long dataStart = this.lexer.Position;
        int length = StreamLength(dictionary);
        byte[] data = null;
        if (length >= 0 && dataStart + length <= this.lexer.Length)
        {
            this.lexer.Position = dataStart;
            data = this.lexer.ReadBytes(length);
            if (this.lexer.ReadToken() != "endstream")
            {
                data = null;
            }
        }
        if (data == null)
        {
            // /Length is missing or wrong: the data ends before "endstream".
            this.lexer.Position = dataStart;
            long end = this.lexer.ᜁ("endstream");
            if (end < 0L)
            {
                throw new PdfDocumentException("Stream without endstream");
            }
            long dataEnd = end;
            this.lexer.Position = Math.Max(dataStart, end - 2);
            byte[] tail = this.lexer.ReadBytes((int)(end - this.lexer.Position));
            for (int i = tail.Length - 1; i >= 0 && dataEnd > dataStart && (tail[i] == 10 || tail[i] == 13); i--)
            {
                dataEnd--;
            }
            this.lexer.Position = dataStart;
            data = this.lexer.ReadBytes((int)(dataEnd - dataStart));
            this.lexer.Position = end;
            this.lexer.ReadToken();
        }
        return new ContentStream(dictionary, data);
    }

    private int StreamLength(PdfDictionary dictionary)
    {
        IStatusHolder value = dictionary[new PdfName("Length")];
        PdfReference reference = value as PdfReference;
        if (reference != null && reference.Source != null && this.table != null)
        {
            long position = this.lexer.Position;
            try
            {
                value = this.table.ResolveObject(reference.Source);
            }
            catch (Exception)
            {
                value = null;
            }
            this.lexer.Position = position;
        }
        PdfNumber number = value as PdfNumber;
        return number == null ? -1 : number.IntValue;
    }

    private IStatusHolder ReadObject(string token)
    {
        switch (token)
        {
            case "":
                throw new PdfDocumentException("Unexpected end of file");
            case "<<":
                return ReadDictionary();
            case "[":
                return ReadArray();
            case "/":
                return new PdfName(this.lexer.ReadName());
            case "(":
                return new PdfString(this.lexer.ReadLiteralString());
            case "<":
                return new PdfString(this.lexer.ReadHexString());
            case "true":
                return new PdfBoolean(true);
            case "false":
                return new PdfBoolean(false);
            case "null":
                return new PdfNullValue();
        }
        long value;
        if (IsInteger(token) && long.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            IStatusHolder reference = TryReadReference(value);
            if (reference != null)
            {
                return reference;
            }
            return new PdfNumber(value);
        }
        double real;
        if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
        {
            return new PdfNumber(real);
        }
        throw new PdfDocumentException("Unexpected token: " + token);
    }

    /// <summary>"n g R" (7.3.10): a reference the cross table resolves on demand.</summary>
    private IStatusHolder TryReadReference(long number)
    {
        long position = this.lexer.Position;
        string generation = this.lexer.ReadToken();
        int generationNumber;
        if (IsInteger(generation) && generation[0] != '-' && generation[0] != '+' && number >= 0L
            && int.TryParse(generation, NumberStyles.Integer, CultureInfo.InvariantCulture, out generationNumber))
        {
            if (this.lexer.ReadToken() == "R")
            {
                OptionalContentMembership key = new OptionalContentMembership(number, generationNumber);
                if (this.crossTable == null)
                {
                    return key;
                }
                return new PdfReference(key, this.crossTable);
            }
        }
        this.lexer.Position = position;
        return null;
    }

    private IStatusHolder ReadDictionary()
    {
        PdfDictionary dictionary = new PdfDictionary();
        this.objectStack.Push(dictionary);
        while (true)
        {
            string token = this.lexer.ReadToken();
            if (token == ">>")
            {
                break;
            }
            if (token != "/")
            {
                throw new PdfDocumentException("Invalid dictionary key: " + token);
            }
            PdfName key = new PdfName(this.lexer.ReadName());
            token = this.lexer.ReadToken();
            if (token == ">>")
            {
                // A key without a value is dropped.
                break;
            }
            IStatusHolder value = ReadObject(token);
            if (!(value is PdfNullValue))
            {
                // A null value is as if the entry were absent (7.3.7); a dictionary just read is unchanged.
                dictionary.GetElements[key] = value;
            }
        }
        PopContainer(dictionary);
        return dictionary;
    }

    private IStatusHolder ReadArray()
    {
        PdfArray array = new PdfArray();
        this.objectStack.Push(array);
        while (true)
        {
            string token = this.lexer.ReadToken();
            if (token == "]")
            {
                break;
            }
            array.Add(ReadObject(token));
        }
        PopContainer(array);
        return array;
    }

    private void PopContainer(IStatusHolder container)
    {
        if (this.objectStack.Count > 0 && this.objectStack.Peek() == container)
        {
            this.objectStack.Pop();
        }
    }

    private static bool IsInteger(string token)
    {
        if (string.IsNullOrEmpty(token))
        {
            return false;
        }
        int start = (token[0] == '+' || token[0] == '-') ? 1 : 0;
        if (start == token.Length)
        {
            return false;
        }
        for (int i = start; i < token.Length; i++)
        {
            if (token[i] < '0' || token[i] > '9')
            {
                return false;
            }
        }
        return true;
    }
}
