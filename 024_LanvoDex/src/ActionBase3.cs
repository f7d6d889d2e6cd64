/*
 * Parses a binary action structure and writes it back out. Parse checks the header tables, decodes
 * the operator dictionary and picks LinkAction or ExtendedAction from a dictionary flag.
 * Subclasses supply WriteContent, which ToBytes and WriteTo drive. SetContent and ReadArguments
 * replace the content and arguments tables in place before a later write.
 */
using System;
using System.Collections;
using System.IO;

abstract class ActionBase3
{
    /// <summary>
    /// Shared one-byte entry that ReadArguments puts in place of dropped arguments; every dropped
    /// slot holds this same array.
    /// </summary>
    private static readonly byte[] placeholderEntry;

    protected readonly Scope context;
    protected readonly PackedByteTable name;
    protected readonly Tokenizer parent;
    protected readonly PackedByteTable table;
    protected readonly OperatorDictionary reader;

    protected PackedByteTable arguments;
    protected PackedByteTable content;

    public abstract void WriteContent(BigEndianWriter writer);

    protected ActionBase3(Tokenizer parent, PackedByteTable content, OperatorDictionary reader, PackedByteTable table, PackedByteTable name, PackedByteTable arguments, Scope context)
    {
        this.parent = parent;
        this.content = content;
        this.reader = reader;
        this.table = table;
        this.name = name;
        this.arguments = arguments;
        this.context = context;
    }

    public static ActionBase3 Parse(BigEndianReader input)
    {
        ByteReader byteReader = new ByteReader(input);
        Tokenizer tokenizer = Tokenizer.afew(byteReader);
        PackedByteTable names = byteReader.afeu();
        // The name table must hold exactly one entry; zero or several both fail here.
        if (names.Count() != 1)
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        PackedByteTable dictionaries = byteReader.afeu();
        if (dictionaries.Count() != 1)
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        // Only the single dictionary entry is decoded; its values then steer the rest of the
        // parse.
        OperatorDictionary dictionary = CharStringCodec.Decode(dictionaries.GetBytes(0));
        PackedByteTable strings = byteReader.afeu();
        PackedByteTable subroutines = byteReader.afeu();
        // A zero ajke value is rejected, because it is passed to afet before the entries table is
        // read.
        if (dictionary.ajke() == 0)
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        byteReader.afet(dictionary.ajke());
        PackedByteTable entries = byteReader.afeu();
        ObjectNode3 node = ObjectNode3.__n4e07408562bedb8b60ce05c1(byteReader, dictionary.ajka());
        Scope scope = null;
        // The scope is built only when ajkc is nonzero; otherwise it stays null. Its size comes
        // from the entries count.
        if (dictionary.ajkc() != 0)
        {
            byteReader.afet(dictionary.ajkc());
            scope = Scope.mdu(byteReader, entries.Count());
        }

        // The ajki flag selects the subclass. A LinkAction gets no node, although the node has
        // already been read from the stream.
        if (dictionary.ajki())
        {
            return new LinkAction(byteReader, tokenizer, names, dictionary, strings, subroutines, entries, scope);
        }

        return new ExtendedAction(byteReader, tokenizer, names, dictionary, strings, subroutines, entries, scope, node);
    }

    /// <summary>
    /// Replaces any existing content with a one-entry table holding the encoded name.
    /// </summary>
    public void SetContent(string value)
    {
        byte[] bytes = EncodeName(value);
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        list.Add((object)bytes);
        content = new PackedByteTable(list);
    }

    private static byte[] EncodeName(string value)
    {
        ByteBuilder builder = new ByteBuilder();
        int count = 0;
        // Characters that are not name characters become byte 95, so the output length matches the
        // input up to the cap.
        foreach (int c in new StringCharEnumerable(value))
        {
            if (IsNameChar(c))
            {
                builder.ahyr((byte)c);
            }
            else
            {
                builder.ahyr((byte)95);
            }

            // The check runs after the append. When count is 127 the 128th byte has just been
            // written, so output is capped at 128 bytes.
            if (count++ >= 127)
            {
                break;
            }
        }

        return builder.ahys();
    }

    private static bool IsNameChar(int c)
    {
        // Only codes from 33 to 126 can pass, so space, control and non-ASCII characters are
        // rejected.
        if (c < 33 || c > 126)
        {
            return false;
        }

        // Ten bracket, parenthesis, percent and slash codes are also rejected.
        switch (c)
        {
            case 60:
            case 62:
            case 123:
            case 125:
            case 91:
            case 93:
            case 40:
            case 41:
            case 37:
            case 47:
                return false;
            default:
                return true;
        }
    }

    public virtual void ReadArguments(ActionVisitor visitor)
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        for (int index = 0; index < arguments.Count(); index++)
        {
            // The entry count stays the same. For example, with three arguments where alun returns
            // false only for index 1, the result is entry 0, the placeholder, then entry 2.
            list.Add((object)(visitor.alun(index) ? arguments.GetBytes(index) : placeholderEntry));
        }

        arguments = new PackedByteTable(list);
    }

    public byte[] ToBytes()
    {
        MemoryStream stream = new MemoryStream();
        try
        {
            // The stream is read after WriteContent returns and is disposed even if writing
            // throws.
            this.WriteTo(stream);
            return stream.ToArray();
        }
        finally
        {
            if (stream != null)
            {
                ((System.IDisposable)stream).Dispose();
            }
        }
    }

    public void WriteTo(Stream stream)
    {
        BigEndianWriter writer = new BigEndianWriter(stream);
        this.WriteContent(writer);
    }

    protected void AppendEntry(ByteWriter writer)
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        // Wraps the single ajkg value in a one-entry table so it is written in table form.
        list.Add((object)reader.ajkg());
        PackedByteTable entryTable = new PackedByteTable(list);
        entryTable.WriteTo(writer);
    }

    static ActionBase3()
    {
        placeholderEntry = new byte[]
        {
            (byte)(14)
        };
    }
}
