/// <summary>
/// Keeps a list of long values and a list of code records that share one count, stored in a
/// fixed-size area. The body is the values followed by the records, zero-padded to 511 bytes, with
/// the count written at the end of the area; reading jumps ahead to fetch that trailing count
/// first, then moves back to read the body.
/// </summary>
internal class PaddedRecordList : RecordBase {
    private System.Collections.ArrayList blocks;
    private System.Collections.ArrayList values;
    private short expectedCount;

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList Blocks() {
        return blocks;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList Values() {
        return values;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short ExpectedCount() {
        return expectedCount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetExpectedCount(short value) {
        expectedCount = value;
    }

    protected override void ReadBody(System.IO.BinaryReader reader) {
        reader.BaseStream.Position += 511;
        SetExpectedCount(BinaryHelper.hym(reader));
        reader.BaseStream.Position -= 512;
        // This loop runs count plus one times, so with a count of 3 four values are read but only
        // three blocks.
        for (short i = 0; i <= ExpectedCount(); i++) {
            Values().Add(BinaryHelper.hyn(reader));
        }
        for (short i = 0; i < ExpectedCount(); i++) {
            CodeRecord block = new CodeRecord();
            block.__n5feceb66ffc86f38d952786c(reader);
            Blocks().Add(block);
        }
    }

    protected override void WriteBody(System.IO.BinaryWriter writer) {
        // Both checks enforce the layout that reading relies on: one more value than blocks, and
        // exactly ExpectedCount blocks.
        if (Values().Count - 1 != Blocks().Count) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        if (Blocks().Count != ExpectedCount()) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        long start = writer.BaseStream.Position;
        foreach (long value in Values()) {
            BinaryHelper.hym(writer, value);
        }
        foreach (CodeRecord block in Blocks()) {
            block.__n06de973bb45531d52cdbd483(writer);
        }
        // The body must leave room for padding: a 300-byte body gets 211 zero bytes, while a body
        // of 511 bytes or more throws.
        short length = (short)(writer.BaseStream.Position - start);
        if (length >= 511) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        writer.Write(new byte[511 - length]);
        BinaryHelper.hym(writer, ExpectedCount());
    }

    public PaddedRecordList() {
        blocks = new System.Collections.ArrayList();
        values = new System.Collections.ArrayList();
    }
}
