/// <summary>
/// Builds Huffman coding tables under the JPEG scheme, and also defines a list-format element and
/// an abstract position/element table. BuildHuffmanTable turns a stored table's per-length symbol
/// counts and symbol list into per-symbol code and length lookups. GenerateCodeSizes goes the other
/// way: it derives code lengths from symbol frequencies, caps them at 16 bits and fills a table's
/// count and symbol arrays. ListFormatElement writes its list id and compares list formatting
/// attributes. PlexTable reads and writes n+1 positions followed by n elements, with n taken from
/// the total byte size.
/// </summary>
internal abstract class HuffmanDecoder
{
    protected static int TableCount;
    /// <summary>
    /// Longest code length allowed while GenerateCodeSizes merges frequencies, before lengths above
    /// 16 are folded down.
    /// </summary>
    private static int MaxCodeLength;
    protected DecoderState DecoderState;

    static HuffmanDecoder()
    {
        TableCount = 10;
        MaxCodeLength = 32;
    }

    public abstract void ResetState(bool flag);
    public abstract bool TryDecodeBlocks(CoefficientBlock[][] blocks);
    public abstract void Finish();

    /// <summary>
    /// Fills the ref table with the canonical code and bit length for each symbol of DC or AC table
    /// tableIndex, which must be 0 to 3 and present in DecoderState. The table is created if null
    /// and reused otherwise.
    /// </summary>
    protected void BuildHuffmanTable(bool isDc, int tableIndex, ref LookupTable table)
    {
        if (tableIndex < 0 || tableIndex >= 4)
        {
            ((JpegErrorHandler)DecoderState).ᜀ(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, new object[] { tableIndex });
        }
        HuffmanTable huffmanTable = isDc ? DecoderState.hag[tableIndex] : DecoderState.hah[tableIndex];
        if (huffmanTable == null)
        {
            ((JpegErrorHandler)DecoderState).ᜀ(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, new object[] { tableIndex });
        }
        if (table == null)
        {
            table = new LookupTable();
        }

        // Expands the per-length counts into one size entry per code in length order. For example,
        // counts of 0 at length 1 and 3 at length 2 give sizes [2,2,2]. No count may be negative,
        // and the total may not pass 256.
        int count = 0;
        char[] codeSizes = new char[257];
        for (int length = 1; length <= 16; length++)
        {
            int symbols = huffmanTable.ᜁ()[length];
            if (symbols < 0 || count + symbols > 256)
            {
                ((JpegErrorHandler)DecoderState).ᜀ(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
            }
            while (symbols-- != 0)
            {
                codeSizes[count++] = (char)length;
            }
        }
        // The zero entry ends the code-assignment loop below, which stops on a size of 0.
        codeSizes[count] = '\0';
        int lastIndex = count;

        // Assigns canonical codes: codes of one length are consecutive, and the next length starts
        // at the following value shifted left. With sizes [2,2,2,3], the codes are 00, 01, 10,
        // then (3<<1)=110.
        int code = 0;
        int size = codeSizes[0];
        count = 0;
        int[] codes = new int[257];
        while (codeSizes[count] != 0)
        {
            while (codeSizes[count] == size)
            {
                codes[count++] = code;
                code++;
            }
            // Once code reaches 2^size, the codes of this length no longer fit in size bits, so
            // the counts cannot form a valid prefix code.
            if (code >= (1 << size))
            {
                ((JpegErrorHandler)DecoderState).ᜀ(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
            }
            code <<= 1;
            size++;
        }

        // Clearing the sizes makes 0 mean "symbol has no code", which also lets the loop below
        // catch a symbol listed twice.
        System.Array.Clear(table.Sizes, 0, table.Sizes.Length);
        // DC tables may only hold symbols 0 to 15, while AC tables may use the whole byte range.
        int maxSymbol = isDc ? 15 : 255;
        for (count = 0; count < lastIndex; count++)
        {
            int symbol = huffmanTable.ᜂ()[count];
            if (symbol < 0 || symbol > maxSymbol || table.Sizes[symbol] != 0)
            {
                ((JpegErrorHandler)DecoderState).ᜀ(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
            }
            table.Codes[symbol] = codes[count];
            table.Sizes[symbol] = codeSizes[count];
        }
    }

    /// <summary>
    /// Builds code lengths by repeatedly merging the two least frequent nodes, then writes the
    /// length counts and sorted symbols into table. frequencies needs 257 entries and is changed in
    /// place.
    /// </summary>
    protected void GenerateCodeSizes(HuffmanTable table, long[] frequencies)
    {
        byte[] bitCounts = new byte[MaxCodeLength + 1];
        int[] codeSize = new int[257];
        int[] others = new int[257];
        for (int i = 0; i < 257; i++)
        {
            others[i] = -1;
        }
        // Pseudo-symbol 256 gets a frequency of 1, so that it rather than a real symbol takes one
        // longest code. That code is removed from the counts later, so no real symbol gets an
        // all-ones code.
        frequencies[256] = 1L;

        while (true)
        {
            // Ties go to the higher index because of <=, so among equal frequencies the later
            // symbol is merged first.
            int first = -1;
            long minimum = 1000000000L;
            for (int i = 0; i <= 256; i++)
            {
                if (frequencies[i] != 0L && frequencies[i] <= minimum)
                {
                    minimum = frequencies[i];
                    first = i;
                }
            }
            int second = -1;
            minimum = 1000000000L;
            for (int i = 0; i <= 256; i++)
            {
                if (frequencies[i] != 0L && frequencies[i] <= minimum && i != first)
                {
                    minimum = frequencies[i];
                    second = i;
                }
            }
            // When no second nonzero frequency remains, every symbol has been merged into one
            // tree.
            if (second < 0)
            {
                break;
            }
            // others links the symbols of a merged subtree into a chain. Walking a chain adds one
            // bit to every member, because the merge pushes the whole subtree one level deeper.
            frequencies[first] += frequencies[second];
            frequencies[second] = 0L;
            codeSize[first]++;
            while (others[first] >= 0)
            {
                first = others[first];
                codeSize[first]++;
            }
            others[first] = second;
            codeSize[second]++;
            while (others[second] >= 0)
            {
                second = others[second];
                codeSize[second]++;
            }
        }

        for (int i = 0; i <= 256; i++)
        {
            if (codeSize[i] != 0)
            {
                if (codeSize[i] > MaxCodeLength)
                {
                    ((JpegErrorHandler)DecoderState).ᜀ(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_HUFF_CLEN_OVERFLOW);
                }
                // bitCounts[n] counts how many symbols received an n-bit code. Index 0 stays 0.
                bitCounts[codeSize[i]]++;
            }
        }

        // Folds codes longer than 16 bits. Two codes at length L are replaced by one at L-1, and a
        // shorter code is split into two one bit longer. The symbol total stays the same: with two
        // at 17 and one at 15, the result is none at 17 and three more at 16, with one fewer at
        // 15.
        for (int length = MaxCodeLength; length > 16; length--)
        {
            while (bitCounts[length] > 0)
            {
                int shorter = length - 2;
                while (bitCounts[shorter] == 0)
                {
                    shorter--;
                }
                bitCounts[length] -= 2;
                bitCounts[length - 1]++;
                bitCounts[shorter + 1] += 2;
                bitCounts[shorter]--;
            }
        }

        // Drops the pseudo-symbol's code from the longest length still in use.
        int last = 16;
        while (bitCounts[last] == 0)
        {
            last--;
        }
        bitCounts[last]--;
        // The counts are copied indexed by length, matching how BuildHuffmanTable reads entries 1
        // to 16.
        System.Buffer.BlockCopy(bitCounts, 0, table.ᜁ(), 0, table.ᜁ().Length);

        // Lists symbols by increasing code length and by value within a length. The loop stops at
        // 255, so pseudo-symbol 256 is left out.
        int position = 0;
        for (int length = 1; length <= MaxCodeLength; length++)
        {
            for (int symbol = 0; symbol <= 255; symbol++)
            {
                if (codeSize[symbol] == length)
                {
                    table.ᜂ()[position] = (byte)symbol;
                    position++;
                }
            }
        }
        table.ᜀ(false);
    }

    /// <summary>
    /// Code and bit length for each symbol value. A length of 0 marks a symbol without a code.
    /// </summary>
    protected class LookupTable
    {
        public int[] Codes = new int[256];
        public char[] Sizes = new char[256];
    }
}
internal class ListFormatElement : FlowElement
{
    private readonly int listId;
    internal ListFormatElement(FormatSource format, ListRecord record)
        : base(format)
    {
        listId = record.ᜁ();
    }
    internal override void WriteTo(sprỷ writer)
    {
        writer.ᜀ(listId, ᜇ());
    }
    /// <summary>
    /// Returns true when compareAttributes is false. Otherwise each attribute is compared only when
    /// both formats define it, and the checks stop at the first mismatch. Positions are compared as
    /// floats through Comparer.ᜀ, and the number format is compared by string equality.
    /// </summary>
    internal bool AreFormatsEqual(FormatSource other, bool compareAttributes)
    {
        bool flag = true;
        if (compareAttributes)
        {
            if (ᜇ().ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle) && other.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle))
            {
                flag = (LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)ᜇ().ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle) == (LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)other.ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle);
            }
            if (flag && ᜇ().ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition) && other.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition))
            {
                flag = Comparer.ᜀ((float)ᜇ().ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition), (float)other.ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition));
            }
            if (flag && ᜇ().ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition) && other.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition))
            {
                flag = Comparer.ᜀ((float)ᜇ().ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition), (float)other.ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition));
            }
            if (flag && ᜇ().ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition) && other.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition))
            {
                flag = Comparer.ᜀ((float)ᜇ().ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition), (float)other.ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition));
            }
            if (flag && ᜇ().ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat) && other.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat))
            {
                flag = (string)ᜇ().ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat) == (string)other.ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat);
            }
        }
        return flag;
    }
}
/// <summary>
/// Positions and Elements hold the parsed entries in file order. TotalSize and ElementSize must be
/// set before reading, because they fix how many entries are read.
/// </summary>
internal abstract class PlexTable : sprᡸ
{
    protected long TotalSize;
    private long elementSize;
    protected System.Collections.ArrayList Positions = new System.Collections.ArrayList();
    protected System.Collections.ArrayList Elements = new System.Collections.ArrayList();
    public long ElementSize
    {
        get => elementSize;
        set => elementSize = value;
    }
    public PlexTable(long totalSize)
    {
        TotalSize = totalSize;
    }
    public PlexTable()
    {
    }
    protected abstract object ReadPosition(System.IO.BinaryReader reader);
    protected abstract object ReadElement(System.IO.BinaryReader reader);
    protected abstract void WritePosition(System.IO.BinaryWriter writer, object position);
    protected abstract void WriteElement(System.IO.BinaryWriter writer, object element);
    /// <summary>
    /// Assumes 4-byte positions, one more position than elements. For example, TotalSize 28 and
    /// ElementSize 8 give (28-4)/12 = 2, so 3 positions and 2 elements are read.
    /// </summary>
    protected override void ᜀ(System.IO.BinaryReader reader)
    {
        long count = (TotalSize - 4L) / (4L + ElementSize);
        for (long i = 0L; i < count + 1L; i++)
        {
            Positions.Add(ReadPosition(reader));
        }
        // With an ElementSize of 0, only positions are read and Elements stays empty.
        if (ElementSize > 0L)
        {
            for (long i = 0L; i < count; i++)
            {
                Elements.Add(ReadElement(reader));
            }
        }
    }
    /// <summary>
    /// Writes every position and then every element, in the same order the reader expects them.
    /// </summary>
    protected override void ᜀ(System.IO.BinaryWriter writer)
    {
        System.Collections.IEnumerator enumerator = Positions.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                WritePosition(writer, current);
            }
        }
        finally
        {
            if (enumerator is System.IDisposable)
            {
                (enumerator as System.IDisposable).Dispose();
            }
        }
        System.Collections.IEnumerator enumerator2 = Elements.GetEnumerator();
        try
        {
            while (enumerator2.MoveNext())
            {
                object current2 = enumerator2.Current;
                WriteElement(writer, current2);
            }
        }
        finally
        {
            if (enumerator2 is System.IDisposable)
            {
                (enumerator2 as System.IDisposable).Dispose();
            }
        }
    }
    /// <summary>
    /// The base version ignores the text. Derived tables may override it.
    /// </summary>
    public virtual void SetText(string text)
    {
    }
}
