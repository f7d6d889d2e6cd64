/*
 * Defines the base for a parsed node that is read from big-endian data and written back to it.
 * Parse reads the parts in a fixed order: a raw block, two single-entry tables, two more tables,
 * then a seek to the offset held in the dictionary for a further table, an expression and optional
 * stream data. It then builds one of two subclasses, chosen by the dictionary's marker. After
 * parsing, SetElements and BuildArguments can replace the two mutable tables, and ToBytes or
 * WriteToStream send the node through the subclass's WriteTo.
 */
using System;
using System.Collections;
using System.IO;
internal abstract class ActionParser
{
    protected readonly EmbeddedStreamData ParseState;
    protected readonly PackedTable Extras;
    protected readonly RawBlock Factory;
    protected readonly PackedTable Arguments;
    protected readonly MetadataStore Owner;
    /// <summary>
    /// Elements and Parameters are not readonly because SetElements and BuildArguments replace them
    /// after construction.
    /// </summary>
    protected PackedTable Elements;
    protected PackedTable Parameters;
    /// <summary>
    /// Every entry that BuildArguments fills in shares this one array instance.
    /// </summary>
    private static readonly byte[] DefaultEntry = { 14 };


    public abstract void WriteTo(BigEndianWriter2 handler);
    protected ActionParser(RawBlock typeKey, PackedTable bBox, MetadataStore matrix, PackedTable compose, PackedTable shading, PackedTable backGround, EmbeddedStreamData customBlendFuncs)
    {
        this.Factory = typeKey;
        this.Elements = bBox;
        this.Owner = matrix;
        this.Extras = compose;
        this.Arguments = shading;
        this.Parameters = backGround;
        this.ParseState = customBlendFuncs;
    }

    public static ActionParser Parse(BigEndianReader3 stream)
    {

        PdfDataReader token = new PdfDataReader(stream);

        // The read order below must match the layout of the data, because each read advances the
        // same reader.
        RawBlock typeKey = RawBlock.Read(token);

        PackedTable array = token.AsNodeView();

        if (array.GetCount() != 1)
            throw new InvalidOperationException("Invalid SMask group dictionary");

        PackedTable dictionaryArray = token.AsNodeView();

        if (dictionaryArray.GetCount() != 1)
            throw new InvalidOperationException("Invalid SMask group dictionary");

        // The second table must hold exactly one entry, and that entry is decoded as the
        // dictionary that steers the rest of the parse.
        MetadataStore dictionary = DictionaryCodec.ReadDictionary(dictionaryArray.GetEntry(0));
        PackedTable arrayShading = token.AsNodeView();

        PackedTable bBox = token.AsNodeView();

        // A zero Length is rejected because it is used as the seek target for the data that
        // follows.
        if (dictionary.Length() == 0)
            throw new InvalidOperationException("Invalid SMask group dictionary");

        token.Seek(dictionary.Length());
        PackedTable array4 = token.AsNodeView();
        // The expression is read at the dictionary's Offset value, but it is only passed on to the
        // non-marker subclass.
        Expression expression = Expression.Read(token, dictionary.Offset());
        EmbeddedStreamData streamData = null;

        // Stream data is read only when Count is non-zero, so it stays null otherwise. The entry
        // count of array4 is passed to its reader.
        if (dictionary.Count() != 0)
        {
            token.Seek(dictionary.Count());
            streamData = EmbeddedStreamData.Read(token, array4.GetCount());
        }

        // The marker decides the subclass, and only ResourceWriter receives the parsed expression.
        if (dictionary.HasMarker())
            return new ActionTable(token, typeKey, array, dictionary, arrayShading, bBox, array4, streamData);

        return new ResourceWriter(token, typeKey, array, dictionary, arrayShading, bBox, array4, streamData, expression);
    }

    /// <summary>
    /// Replaces the elements with the encoded name
    /// </summary>
    /// <param name="functions">Name to encode</param>
    public void SetElements(string functions)
    {
        // The new table holds a single entry, the encoded name.
        byte[] customBlendFunc = EncodeName(functions);
        PackedTable array = new PackedTable(new System.Collections.ArrayList() { customBlendFunc });
        this.Elements = array;
    }
    /// <summary>
    /// Keeps regular characters as bytes and replaces every other code point with '_' (95). For
    /// example, "a b(c" becomes "a_b_c". The byte is added before the counter is checked, so the
    /// 128th character is still written and the result is at most 128 bytes long.
    /// </summary>
    private static byte[] EncodeName(string func)
    {
        byte[] functionsArray;
        ByteList list = new ByteList();
        int i = 0;
        foreach (int curChar in new TextCodeEnumerator(func))
        {
            if (IsRegularCharacter(curChar))
                list.Add((byte)curChar);
            else
                list.Add(95);
            if (i++ >= 127)
                break;
        }
        functionsArray = list.ToArray();
        return functionsArray;
    }
    /// <summary>
    /// Accepts only printable ASCII from 33 to 126, apart from the ten delimiter characters listed
    /// below.
    /// </summary>
    private static bool IsRegularCharacter(int charNum)
    {
        if (charNum < 33 || charNum > 126)
            return false;
        switch (charNum)
        {
            case 40: //(
            case 41: //)
            case 60: //<
            case 62: //>
            case 91: //[
            case 93: //]
            case 123://{
            case 125://}
            case 47: // /
            case 37: //%
                return false;
        }
        return true;
    }
    /// <summary>
    /// Keeps the table's length and position of each entry, but an index with no key in item gets
    /// the shared default entry. For example, with three parameters and keys {0, 2}, the result is
    /// [p0, default, p2].
    /// </summary>
    public virtual void BuildArguments(IntKeyedSortedList item)
    {
        ArrayList customFunctions = new ArrayList();
        int functionIndex = 0;

        for (; functionIndex < this.Parameters.GetCount(); ++functionIndex)
        {
            customFunctions.Add(item.HasKey(functionIndex) ? this.Parameters.GetEntry(functionIndex) : DefaultEntry); //Entries without a key fall back to the default
        }

        this.Parameters = new PackedTable(customFunctions);
    }
    /// <summary>
    /// Convert this node to bytes
    /// </summary>
    public byte[] ToBytes()
    {
        // The stream is disposed only after ToArray has copied its contents.
        using (MemoryStream stream = new MemoryStream())
        {
            this.WriteToStream(stream);
            byte[] result = stream.ToArray();
            return result;
        }
    }
    /// <summary>
    /// Writes this node to the specified stream
    /// </summary>
    public void WriteToStream(Stream stream)
    {
        var handler = new BigEndianWriter2(stream);
        this.WriteTo(handler);
    }
    /// <summary>
    /// Wraps the owner's bytes as the only entry of a new table and writes that table to param.
    /// </summary>
    protected void AppendArgument(ByteWriter param )
    {
        ArrayList result = new ArrayList();
        result.Add(this.Owner.ToBytes());
        PackedTable dic = new PackedTable(result);

        dic.Write(param);

    }
}
