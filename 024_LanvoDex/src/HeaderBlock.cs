internal partial class HeaderBlock : RecordBase {
    [System.Runtime.CompilerServices.SpecialName]
    internal int PayloadLength() {
        return agnb;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPayloadLength(int value) {
        agnb = value;
    }
    /// <summary>
    /// Reads five ints through htq and accepts only 0, any value, 64, 0 and 10 in that order. The
    /// second is kept as PayloadLength, and because it is stored before the later checks, a failing
    /// check throws after agnb has already changed.
    /// </summary>
    protected override void ReadBody(System.IO.BinaryReader reader) {
        int leading = BinaryHelper.htq(reader);
        if (leading != 0) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        agnb = BinaryHelper.htq(reader);
        int size = BinaryHelper.htq(reader);
        if (size != 64) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        int reserved = BinaryHelper.htq(reader);
        if (reserved != 0) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        int terminator = BinaryHelper.htq(reader);
        if (terminator != 10) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
    }
    protected override void WriteBody(System.IO.BinaryWriter writer) {
        // Writes the same five values, so only PayloadLength varies between headers; the fixed
        // ones must match the checks in ReadBody.
        BinaryHelper.hto(writer, 0);
        BinaryHelper.hto(writer, agnb);
        BinaryHelper.hto(writer, 64);
        BinaryHelper.hto(writer, 0);
        BinaryHelper.hto(writer, 10);
    }
    public HeaderBlock() {
    }
}
