internal partial class LengthPrefixedRecord : RecordBase {
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetLength() { return airt; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLength(int value) { airt = value; }
    /// <summary>
    /// Read expects five BinaryHelper.huj values in fixed order: 0, the value kept in airt, 64, 0
    /// and 10. Any mismatch in a fixed slot throws, with a message from PdfNamedAction.b keyed 10.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader) {
        int key = 10;
        if (BinaryHelper.huj(reader) != 0) { throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key)); }
        airt = BinaryHelper.huj(reader);
        if (BinaryHelper.huj(reader) != 64) { throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key)); }
        if (BinaryHelper.huj(reader) != 0) { throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key)); }
        if (BinaryHelper.huj(reader) != 10) { throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key)); }
    }
    /// <summary>
    /// Write emits the same five values through BinaryHelper.huh, with airt in the second position.
    /// </summary>
    protected override void Write(System.IO.BinaryWriter writer) { BinaryHelper.huh(writer, 0); BinaryHelper.huh(writer, airt); BinaryHelper.huh(writer, 64); BinaryHelper.huh(writer, 0); BinaryHelper.huh(writer, 10); }
    public LengthPrefixedRecord() { }
}
