internal partial class LevelRecord : RecordBase2 {
    internal int Level {
        get { return aitt; }
        set { aitt = value; }
    }

    /// <summary>
    /// Reads five values in a fixed order and keeps only the second as Level. Each of the other
    /// four must equal its fixed value (0, 64, 0, then 10) or an exception is thrown, which leaves
    /// the reader past the values already consumed.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader) {
        int start = BinaryHelpers.hvx(reader);
        if (start != 0) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        aitt = BinaryHelpers.hvx(reader);
        int size = BinaryHelpers.hvx(reader);
        if (size != 64) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        int reserved = BinaryHelpers.hvx(reader);
        if (reserved != 0) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        int end = BinaryHelpers.hvx(reader);
        if (end != 10) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
    }

    /// <summary>
    /// Emits the same five values in the order Read checks them, with Level second, so Write output
    /// always passes Read's checks.
    /// </summary>
    protected override void Write(System.IO.BinaryWriter writer) {
        BinaryHelpers.hvv(writer, 0);
        BinaryHelpers.hvv(writer, aitt);
        BinaryHelpers.hvv(writer, 64);
        BinaryHelpers.hvv(writer, 0);
        BinaryHelpers.hvv(writer, 10);
    }
}
