/*
 * At construction, loads a dictionary block from a PdfDataReader, plus an optional node block
 * after it. The writing method later writes the whole layout to a BigEndianWriter2. It first
 * clears layout fields, then computes sizes and offsets on Owner, then writes each part in the
 * order those sizes were summed. pzs supplies a block between the header parts and the optional
 * ParseState stream.
 */
using System;
using LanvoDex.Actions;

internal partial class ResourceWriter : ActionParser
{
    public ResourceWriter(PdfDataReader reader, RawBlock rawBlock, PackedTable firstTable, MetadataStore store, PackedTable secondTable, PackedTable thirdTable, PackedTable fourthTable, EmbeddedStreamData streamData, Expression expression)
        : base(rawBlock, firstTable, store, secondTable, thirdTable, fourthTable, streamData)
    {
        pzs = expression;
        // A zero position throws before the reader is touched.
        if (store.FlagsSecond == 0)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 12));
        }
        reader.Seek(store.FlagsSecond);
        byte[] data = reader.ReadBytes(store.Flags);
        pzu = DictionaryCodec.ReadDictionary(data);
        // Width is the node block's distance from the dictionary start. A zero width leaves pzt
        // null, which later skips both the width update and the node write.
        if (pzu.Width != 0)
        {
            reader.Seek(store.FlagsSecond + pzu.Width);
            pzt = reader.AsNodeView();
        }
    }

    public override void __n5feceb66ffc86f38d952786c(BigEndianWriter2 output)
    {
        // The order matters: fields are cleared, then recomputed, and only then is any byte
        // written.
        ResetLayout();
        ComputeLayout();
        WriteContent(output);
    }

    private void ResetLayout()
    {
        Owner.Offset = 0;
        if (ParseState == null)
        {
            Owner.ClearCount();
        }
        if (pzt == null)
        {
            pzu.ClearFlags();
        }
    }

    private void ComputeLayout()
    {
        int byteLength = Owner.ByteLength;
        // Example: header parts of 100 bytes, pzs 40, ParseState 20, Parameters 12 and a 30-byte
        // dictionary give Count 140, Length 160, FlagsSecond 172 and Flags 30. With pzt present,
        // the node block starts at 202.
        int tableSize = PackedTable.ComputeEncodedSize(1, byteLength);
        int headerSize = Factory.Length + Elements.GetEncodedSize() + tableSize + Extras.GetEncodedSize() + Arguments.GetEncodedSize();
        Owner.Offset = pzs.__n4e07408562bedb8b60ce05c1(headerSize);
        int offset = headerSize + pzs.__n4e07408562bedb8b60ce05c1();
        int streamLength = 0;
        if (ParseState != null)
        {
            Owner.Count = offset;
            streamLength = ParseState.Length;
        }
        Owner.Length = offset + streamLength;
        Owner.FlagsSecond = Owner.Length + Parameters.GetEncodedSize();
        Owner.Flags = pzu.ByteLength;
        if (pzt != null)
        {
            // Places the node block right after the dictionary, matching the FlagsSecond + Width
            // seek in the constructor.
            pzu.Width = Owner.Flags;
        }
    }

    private void WriteContent(BigEndianWriter2 output)
    {
        ByteWriter writer = new ByteWriter(output);
        // Parts are written in the same order as the sizes summed in ComputeLayout.
        Factory.Write(writer);
        Elements.Write(writer);
        AppendArgument(writer);
        Extras.Write(writer);
        Arguments.Write(writer);
        pzs.__n4e07408562bedb8b60ce05c1(writer);
        if (ParseState != null)
        {
            ParseState.WriteTo(writer);
        }
        Parameters.Write(writer);
        pzu.WriteTo(output);
        if (pzt != null)
        {
            pzt.Write(writer);
        }
    }
}
