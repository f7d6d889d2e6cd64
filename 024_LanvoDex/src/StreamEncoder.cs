/// <summary>
/// Parses a binary header and a series of indexed sections into one of two concrete encoders, then
/// serializes them through the subclass's WriteTo. Parse fills every shared protected field.
/// SetName and WriteOperands replace the two mutable readers before ToBytes or WriteToStream runs.
/// </summary>
internal abstract class StreamEncoder
{
    private static readonly byte[] defaultOperand;

    protected readonly DataBlock contextInfo;
    protected readonly DataReader nameList;
    protected readonly ParentNode2 pageObject;
    protected readonly DataReader arrayValue;
    protected readonly DictData resourceRef;
    protected DataReader operandList;
    protected DataReader wrappedArray;

    public abstract void WriteTo(ByteWriter writer);

    protected StreamEncoder(ParentNode2 pageObject, DataReader wrappedArray, DictData resourceRef, DataReader arrayValue, DataReader nameList, DataReader operandList, DataBlock contextInfo)
    {
        this.pageObject = pageObject;
        this.wrappedArray = wrappedArray;
        this.resourceRef = resourceRef;
        this.arrayValue = arrayValue;
        this.nameList = nameList;
        this.operandList = operandList;
        this.contextInfo = contextInfo;
    }

    /// <summary>
    /// Sections are read in a fixed order from one positioned reader: names, dictionary, strings
    /// and global items, then operands at the offset the dictionary gives. The names and dictionary
    /// indexes must each hold exactly one entry, and a zero operand offset is rejected.
    /// </summary>
    public static StreamEncoder Parse(BinaryInput input)
    {
        PositionedReader reader = new PositionedReader(input);
        ParentNode2 header = ParentNode2.ReadHeader(reader);
        DataReader names = reader.CreateSubReader();
        if (names.Count() != 1)
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        DataReader dicts = reader.CreateSubReader();
        if (dicts.Count() != 1)
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        DictData dict = DictionaryCodec.Decode(dicts.GetItem(0));
        DataReader strings = reader.CreateSubReader();
        DataReader globalItems = reader.CreateSubReader();
        if (dict.CharStringsOffset() == 0)
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        reader.Seek(dict.CharStringsOffset());
        DataReader operands = reader.CreateSubReader();
        BlobBase privateData = BlobBase.Read(reader, dict.PrivateDictInfo());
        DataBlock block = null;
        // The optional block is read only when its offset is non-zero, and it is sized by the
        // operand count; otherwise it stays null.
        if (dict.FdSelectOffset() != 0)
        {
            reader.Seek(dict.FdSelectOffset());
            block = DataBlock.ReadBlock(reader, operands.Count());
        }
        // The dictionary's flag picks the subclass, and only the non-flagged kind receives the
        // private data.
        if (!dict.IsCidFont())
        {
            return new ActionSpecWithExtra(reader, header, names, dict, strings, globalItems, operands, block, privateData);
        }
        return new NamedDestinationTable(reader, header, names, dict, strings, globalItems, operands, block);
    }

    public void SetName(string s)
    {
        byte[] data = FlateEncode(s);
        System.Collections.ArrayList streamBytes = new System.Collections.ArrayList();
        streamBytes.Add(data);
        wrappedArray = new DataReader(streamBytes);
    }

    /// <summary>
    /// Builds the name bytes without compressing them: each value that fails IsRegular becomes an
    /// underscore. The counter is tested after appending, so at most 128 bytes are kept; a
    /// 200-character input yields 128.
    /// </summary>
    private static byte[] FlateEncode(string s)
    {
        ByteBuffer4 buffer = new ByteBuffer4();
        int num = 0;
        foreach (int c in new CharEnumerable(s))
        {
            if (IsRegular(c))
            {
                buffer.Append((byte)c);
            }
            else
            {
                buffer.Append((byte)95);
            }
            if (num++ >= 127)
            {
                break;
            }
        }
        return buffer.ToArray();
    }

    private static bool IsRegular(int c)
    {
        // Accepts codes 33 to 126 except the ten listed delimiters, so space (32) and every value
        // above 126 are rejected.
        if (c < 33 || c > 126)
        {
            return false;
        }
        if (c == '[' || c == ']' || c == '(' || c == ')' || c == '{' || c == '}' || c == '<' || c == '>' || c == '/' || c == '%')
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Keeps the operand count and order: entries whose index is in used stay, and every other
    /// entry becomes the shared one-byte default. For example, with four entries and used {0,2},
    /// positions 1 and 3 become the default.
    /// </summary>
    public virtual void WriteOperands(AttributeList used)
    {
        System.Collections.ArrayList items = new System.Collections.ArrayList();
        for (int i = 0; i < operandList.Count(); i++)
        {
            items.Add(used.Contains(i) ? operandList.GetItem(i) : defaultOperand);
        }
        operandList = new DataReader(items);
    }

    public byte[] ToBytes()
    {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            WriteToStream(stream);
            return stream.ToArray();
        }
    }

    public void WriteToStream(System.IO.Stream stream)
    {
        ByteWriter writer = new ByteWriter(stream);
        WriteTo(writer);
    }

    /// <summary>
    /// Re-encodes the current dictionary and writes it to the sink as a single-entry section.
    /// </summary>
    protected void AddOperand(ByteSink sink)
    {
        System.Collections.ArrayList items = new System.Collections.ArrayList();
        items.Add(resourceRef.Encode());
        DataReader reader = new DataReader(items);
        reader.Write(sink);
    }

    static StreamEncoder()
    {
        defaultOperand = new byte[] { 14 };
    }
}
