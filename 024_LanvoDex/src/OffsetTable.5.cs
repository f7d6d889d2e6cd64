internal partial class OffsetTable : RecordBase {
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList PrimaryEntries() {
        return olz;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList SecondaryEntries() {
        return oma;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short EntryCount() {
        return omb;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetEntryCount(short value) {
        omb = value;
    }

    /// <summary>
    /// The entry count is read from byte offset 511 of the record, then the stream moves back 512
    /// bytes before the entries are read.
    /// </summary>
    protected override void ReadRecords(System.IO.BinaryReader reader) {
        reader.BaseStream.Position += 511;
        SetEntryCount(StreamHelper.fge(reader));
        reader.BaseStream.Position -= 512;

        // One more secondary entry than the count is read. A count of 3 gives 4 secondary and 3
        // primary entries, the relation WriteRecords checks.
        for (short index = 0; index <= EntryCount(); index++) {
            SecondaryEntries().Add(StreamHelper.fgf(reader));
        }

        for (short index = 0; index < EntryCount(); index++) {
            PrimaryEntries().Add(StreamHelper.fge(reader));
        }
    }

    /// <summary>
    /// Writes the secondary entries, then the primary ones. It then pads with zeros to offset 511
    /// and writes the count there. Example: 100 bytes of entries get 411 zero bytes.
    /// </summary>
    protected override void WriteRecords(System.IO.BinaryWriter writer) {
        int errorKey = 4;

        if (SecondaryEntries().Count - 1 != PrimaryEntries().Count) {
            throw new global::System.Exception(global::LanvoDex.Actions.PdfNamedAction.b(string.Empty, errorKey));
        }

        if (PrimaryEntries().Count != EntryCount()) {
            throw new global::System.Exception(global::LanvoDex.Actions.PdfNamedAction.b(string.Empty, errorKey));
        }

        long start = writer.BaseStream.Position;

        foreach (long offset in SecondaryEntries()) {
            StreamHelper.fge(writer, offset);
        }

        foreach (short entry in PrimaryEntries()) {
            StreamHelper.fge(writer, entry);
        }

        short written = (short)(writer.BaseStream.Position - start);
        // Entries must end before offset 511, where the count goes.
        if (written >= 511) {
            throw new global::System.Exception(global::LanvoDex.Actions.PdfNamedAction.b(string.Empty, errorKey));
        }

        writer.Write(new byte[511 - written]);
        StreamHelper.fge(writer, EntryCount());
    }

    public OffsetTable() {
        olz = new System.Collections.ArrayList();
        oma = new System.Collections.ArrayList();
    }
}
