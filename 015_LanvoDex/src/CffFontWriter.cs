/*
 * Serializes a set of font tables to binary output. The constructor reads and parses a private
 * dictionary from the source. When that dictionary's ᜏ() value is nonzero, it also loads local
 * subroutines. Write then runs three steps in fixed order: prepare the dictionaries, recompute
 * offsets from table sizes, and emit the tables. The sums in UpdateOffsets follow the same table
 * order that WriteTables emits, so reordering one without the other shifts every later offset.
 */
using System;

internal class CffFontWriter : DictionaryWriter {
    private readonly sprṋ auxiliaryTable;
    private readonly TableLocator localSubroutines;
    private readonly CharStringDictionary privateDictionary;

    public CffFontWriter(FontDataSource source, FontDataSink sink, TableLocator nameIndex, CharStringDictionary topDictionary, TableLocator stringIndex, TableLocator globalSubroutines, TableLocator charStrings, FontStreamContext context, sprṋ auxiliary) : base(sink, nameIndex, topDictionary, stringIndex, globalSubroutines, charStrings, context)
    {
        auxiliaryTable = auxiliary;
        // A zero value rejects the font before anything is read from the source.
        if (topDictionary.ᜍ() == 0) {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        source.ᜀ(topDictionary.ᜍ());
        byte[] data = source.ᜁ(topDictionary.ᜃ());
        privateDictionary = sprḷ.Parse(data);
        if (privateDictionary.ᜏ() != 0) {
            // Local subroutines sit at topDictionary.ᜍ() plus privateDictionary.ᜏ(); when ᜏ() is
            // zero, localSubroutines stays null, and the later steps check for that.
            source.ᜀ(topDictionary.ᜍ() + privateDictionary.ᜏ());
            localSubroutines = source.ᜃ();
        }
    }

    public override void Write(BinaryOutput output)
    {
        PrepareDictionaries();
        UpdateOffsets();
        WriteTables(output);
    }

    private void PrepareDictionaries()
    {
        ᜅ.ᜆ(0);
        if (jrn == null) {
            ᜅ.ᜈ();
        }

        if (localSubroutines == null) {
            privateDictionary.ᜁ();
        }
    }

    private void UpdateOffsets()
    {
        int topDictionarySize = ᜅ.ᜊ();
        int topIndexSize = TableLocator.ᜀ(1, topDictionarySize);
        // Sums the sizes of every table written before the auxiliary table; for example, sizes 4,
        // 20, 50, 30 and 10 give an offset of 114.
        int offset = jrp.ᜀ() + ᜇ.ᜂ() + topIndexSize + ᜄ.ᜂ() + jro.ᜂ();
        ᜅ.ᜆ(auxiliaryTable.ᜀ(offset));
        // The next table starts right after the auxiliary table, so the auxiliary table's size is
        // added to the offset.
        int charStringsOffset = offset + auxiliaryTable.ᜀ();
        int extraSize = 0;
        // jrn is optional; when it is null, extraSize stays 0 and the following offset falls
        // directly after the auxiliary table.
        if (jrn != null) {
            ᜅ.ᜁ(charStringsOffset);
            extraSize = jrn.ᜀ();
        }

        ᜅ.ᜅ(charStringsOffset + extraSize);
        ᜅ.ᜇ(ᜅ.ᜄ() + ᜆ.ᜂ());
        ᜅ.ᜂ(privateDictionary.ᜊ());
        if (localSubroutines != null) {
            privateDictionary.ᜈ(ᜅ.ᜃ());
        }
    }

    private void WriteTables(BinaryOutput output)
    {
        ByteWriter2 writer = new ByteWriter2(output);
        jrp.ᜀ(writer);
        ᜇ.ᜀ(writer);
        ᜁ(writer);
        ᜄ.ᜀ(writer);
        jro.ᜀ(writer);
        auxiliaryTable.ᜀ(writer);
        if (jrn != null) {
            jrn.ᜀ(writer);
        }

        ᜆ.ᜀ(writer);
        // The private dictionary is written to the raw output rather than through the ByteWriter2
        // wrapper used by the other tables.
        privateDictionary.ᜀ(output);
        if (localSubroutines != null) {
            localSubroutines.ᜀ(writer);
        }
    }
}
