internal partial class CompositeRecord : RecordBase {
    [System.Runtime.CompilerServices.SpecialName]
    internal RecordSegment FirstRecord() {
        return agmp;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFirstRecord(RecordSegment value) {
        agmp = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal RecordSegment SecondRecord() {
        return agmq;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSecondRecord(RecordSegment value) {
        agmq = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal RecordSegment ThirdRecord() {
        return agmr;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetThirdRecord(RecordSegment value) {
        agmr = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal RecordSegment FourthRecord() {
        return agms;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFourthRecord(RecordSegment value) {
        agms = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal RecordSegment FifthRecord() {
        return agmt;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFifthRecord(RecordSegment value) {
        agmt = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal RecordSegment SixthRecord() {
        return agmu;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSixthRecord(RecordSegment value) {
        agmu = value;
    }
    /// <summary>
    /// The value returned by BinaryHelper.hto on the reader must be 24 before anything else; any
    /// other value throws, so no segment is touched on a mismatch.
    /// </summary>
    protected override void ReadSegments(System.IO.BinaryReader reader) {
        if (BinaryHelper.hto(reader) != 24) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        // The six segments are filled in place in a fixed order that must mirror WriteSegments;
        // because they share one reader, each one starts wherever the previous one stopped, so a
        // segment that reads too much or too little shifts every later one.
        FirstRecord().ReadContent(reader);
        SecondRecord().ReadContent(reader);
        ThirdRecord().ReadContent(reader);
        FourthRecord().ReadContent(reader);
        FifthRecord().ReadContent(reader);
        SixthRecord().ReadContent(reader);
    }
    protected override void WriteSegments(System.IO.BinaryWriter writer) {
        // Writes 24 as a short first, the value ReadSegments checks, then the six segments in the
        // same order ReadSegments reads them.
        BinaryHelper.hto(writer, (short)24);
        FirstRecord().WriteContent(writer);
        SecondRecord().WriteContent(writer);
        ThirdRecord().WriteContent(writer);
        FourthRecord().WriteContent(writer);
        FifthRecord().WriteContent(writer);
        SixthRecord().WriteContent(writer);
    }
    /// <summary>
    /// All six segments are created up front because ReadSegments and WriteSegments call into each
    /// one without a null check; passing null to any setter would make both methods throw a
    /// NullReferenceException.
    /// </summary>
    public CompositeRecord() {
        agmp = new RecordSegment();
        agmq = new RecordSegment();
        agmr = new RecordSegment();
        agms = new RecordSegment();
        agmt = new RecordSegment();
        agmu = new RecordSegment();
    }
}
