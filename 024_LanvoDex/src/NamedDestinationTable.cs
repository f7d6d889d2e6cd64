/*
 * Reads per-font dictionaries, their private dictionaries and optional subroutine blocks from a
 * stream at offsets named in a top dictionary, then writes the table back out with new offsets.
 * The constructor seeks to each stored offset and fills three parallel arrays indexed by font:
 * adtc, adtf and adte. Serializing runs reset, offset computation and writing in that fixed order.
 * WriteTable emits the dictionaries only after ComputeOffsets has stored positions in them, and it
 * emits blocks in the same sequence whose sizes ComputeOffsets adds up.
 */
using System;
using System.Collections;

internal partial class NamedDestinationTable : StreamEncoder
{
    public NamedDestinationTable(PositionedReader reader, ParentNode2 parent, DataReader names, DictData topDict, DataReader strings, DataReader globalSubroutines, DataReader charStrings, DataBlock extraData) : base(parent, names, topDict, strings, globalSubroutines, charStrings, extraData)
    {
        const int errorKey = 7;
        // Both offsets are required; a zero in either counts as absent and stops construction.
        if (topDict.ajka() == 0 || topDict.ajjq() == 0)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", errorKey));
        }
        reader.Seek(topDict.ajka());
        // The block at the first offset is read using the element count of charStrings (adtm).
        adtd = ByteBlock.Read(reader, charStrings.adtm());
        reader.Seek(topDict.ajjq());
        DataReader fontDicts = reader.CreateSubReader();
        adtc = new DictData[fontDicts.adtm()];
        adtf = new DictData[fontDicts.adtm()];
        adte = new DataReader[fontDicts.adtm()];
        // Slot i of adtc, adtf and adte always belongs to font dictionary i.
        for (int i = 0; i < fontDicts.adtm(); i++)
        {
            DictData fontDict = DictionaryCodec.Decode(fontDicts.adtk(i));
            adtc[i] = fontDict;
            if (fontDict.ajju() == 0)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", errorKey));
            }
            // Each font dictionary gives an absolute offset and a byte length for its private
            // dictionary; a zero offset stops construction.
            reader.Seek(fontDict.ajju());
            DictData privateDict = DictionaryCodec.Decode(reader.ReadBytes(fontDict.ajjw()));
            adtf[i] = privateDict;
            // A zero subroutine offset leaves a null slot, which later steps test to skip the
            // subroutine block.
            if (privateDict.ajjy() == 0)
            {
                adte[i] = null;
            }
            else
            {
                // The subroutine offset is relative to the start of the private dictionary, not to
                // the stream.
                reader.Seek(fontDict.ajju() + privateDict.ajjy());
                adte[i] = reader.CreateSubReader();
            }
        }
    }

    public override void __n5feceb66ffc86f38d952786c(ByteWriter writer)
    {
        ResetDictionaries();
        ComputeOffsets();
        WriteTable(writer);
    }

    private void ResetDictionaries()
    {
        resourceRef.ajjz();
        resourceRef.ajkc();
        if (contextInfo == null)
        {
            resourceRef.ajkb();
        }
        for (int i = 0; i < adtc.Length; i++)
        {
            adtc[i].ajkb();
            adtc[i].ajjz();
            if (adte[i] == null)
            {
                // ajkd() is called only on private dictionaries whose font has no subroutine
                // block.
                adtf[i].ajkd();
            }
        }
    }

    private void ComputeOffsets()
    {
        int topDictSize = resourceRef.ajjs();
        // Size of an index holding one entry of topDictSize bytes, as computed by DataReader.adtn.
        int topIndexSize = DataReader.adtn(1, topDictSize);
        // Sum of the leading blocks, taken in the same order that WriteTable writes them.
        int offset = pageObject.afeo() + wrappedArray.adtk() + topIndexSize + arrayValue.adtk() + nameList.adtk();
        int extraSize = 0;
        if (contextInfo != null)
        {
            // contextInfo, when present, starts at this offset and pushes everything after it back
            // by its length.
            resourceRef.ajjs(offset);
            extraSize = contextInfo.Length();
        }
        resourceRef.ajjr(offset + extraSize);
        resourceRef.ajjo(resourceRef.ajka() + adtd.Length());
        resourceRef.ajjt(resourceRef.ajjt() + operandList.adtk());
        int dictsSize = 0;
        for (int i = 0; i < adtc.Length; i++)
        {
            dictsSize += adtc[i].ajjs();
        }
        int fontDictIndexSize = DataReader.adtn(adtc.Length, dictsSize);
        // Private dictionaries start right after the font dictionary index, and each one is
        // followed by its own subroutines.
        int position = resourceRef.ajjq() + fontDictIndexSize;
        for (int i = 0; i < adtc.Length; i++)
        {
            adtc[i].ajjv(position);
            int privateSize = adtf[i].ajjs();
            adtc[i].ajjp(privateSize);
            int subroutinesSize = 0;
            if (adte[i] != null)
            {
                // Subroutines sit directly after their private dictionary, so their relative
                // offset equals privateSize, which is the relation the constructor reads back. For
                // example, with position 1000, a private size of 40 and a subroutine size of 200,
                // this private dictionary goes at 1000 and the next one at 1240.
                adtf[i].ajjz(privateSize);
                subroutinesSize = adte[i].adtk();
            }
            position += privateSize + subroutinesSize;
        }
    }

    private void WriteTable(ByteWriter writer)
    {
        ByteSink sink = new ByteSink(writer);
        pageObject.afeo(sink);
        wrappedArray.adtn(sink);
        AddOperand(sink);
        arrayValue.adtn(sink);
        nameList.adtn(sink);
        if (contextInfo != null)
        {
            contextInfo.WriteTo(sink);
        }
        adtd.WriteTo(sink);
        operandList.adtn(sink);
        WriteFontDictIndex(sink);
        for (int i = 0; i < adtf.Length; i++)
        {
            // Each private dictionary is followed by its subroutine block, matching the positions
            // that ComputeOffsets assigned.
            adtf[i].ajjx(writer);
            if (adte[i] != null)
            {
                adte[i].adtn(sink);
            }
        }
    }

    private void WriteFontDictIndex(ByteSink sink)
    {
        ArrayList entries = new ArrayList();
        for (int i = 0; i < adtc.Length; i++)
        {
            // Entries are read after ComputeOffsets has updated the font dictionaries, so the
            // index carries the new values.
            entries.Add(adtc[i].ajjv());
        }
        DataReader index = new DataReader(entries);
        index.adtn(sink);
    }
}
