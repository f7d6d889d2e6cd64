internal partial class ContainerRecord : RecordBase {
    [System.Runtime.CompilerServices.SpecialName]
    public ActionValue PrimaryBlock() {
        return agnx;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPrimaryBlock(ActionValue value) {
        agnx = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public StreamSegment SecondaryBlock() {
        return agny;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondaryBlock(StreamSegment value) {
        agny = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public TextSegment TertiaryBlock() {
        return agnz;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetTertiaryBlock(TextSegment value) {
        agnz = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ColorSegment QuaternaryBlock() {
        return agoa;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetQuaternaryBlock(ColorSegment value) {
        agoa = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public FontSegment QuinaryBlock() {
        return agob;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetQuinaryBlock(FontSegment value) {
        agob = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public MatrixSegment SenaryBlock() {
        return agoc;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSenaryBlock(MatrixSegment value) {
        agoc = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public PathSegment SeptenaryBlock() {
        return agod;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSeptenaryBlock(PathSegment value) {
        agod = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ImageSegment OctonaryBlock() {
        return agoe;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetOctonaryBlock(ImageSegment value) {
        agoe = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LinkSegment NonaryBlock() {
        return agof;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetNonaryBlock(LinkSegment value) {
        agof = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public GlyphSegment DenaryBlock() {
        return agog;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetDenaryBlock(GlyphSegment value) {
        agog = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ShadingSegment UndenaryBlock() {
        return agoh;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetUndenaryBlock(ShadingSegment value) {
        agoh = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public MatrixSegment DuodenaryBlock() {
        return agoi;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetDuodenaryBlock(MatrixSegment value) {
        agoi = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public PathSegment TredenaryBlock() {
        return agoj;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetTredenaryBlock(PathSegment value) {
        agoj = value;
    }
    /// <summary>
    /// Builds a new ActionRecord on every call from the fixed values 15, 0 and 61444. ReadEntries
    /// compares the stream against it through uac, and WriteEntries derives PrimaryBlock from it,
    /// so changing these values changes both the accepted and the produced format.
    /// </summary>
    public static ActionRecord CreateDefault() {
        ActionRecord header = new ActionRecord();
        header.uaf(15);
        header.uad((short)0);
        header.uad(61444);
        return header;
    }
    protected override void ReadEntries(System.IO.BinaryReader reader) {
        // The stream must match the default header or reading stops with an exception before any
        // block is filled.
        if (!ActionRecord.uac(CreateDefault(), reader)) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        // PrimaryBlock and TertiaryBlock are read unconditionally into the objects made by the
        // constructor; every other block is optional and is created only when its uac test
        // succeeds on the reader at that point.
        PrimaryBlock().ReadContent(reader);
        if (ActionRecord.uac(StreamSegment.abso(), reader)) {
            SetSecondaryBlock(new StreamSegment());
            SecondaryBlock().ReadContent(reader);
        }
        TertiaryBlock().ReadContent(reader);
        // QuaternaryBlock has no uac test of its own; it is read only when TertiaryBlock reports
        // aezu true and aezr false, so on write it must be non-null in exactly that case or reader
        // and writer fall out of step.
        if (TertiaryBlock().aezu() && !TertiaryBlock().aezr()) {
            SetQuaternaryBlock(new ColorSegment());
            QuaternaryBlock().ReadContent(reader);
        }
        // The remaining optional blocks are probed one by one in a fixed order; a block absent
        // from the stream leaves its field untouched, which is null on a fresh record.
        if (ActionRecord.uac(FontSegment.afah(), reader)) {
            SetQuinaryBlock(new FontSegment());
            QuinaryBlock().ReadContent(reader);
        }
        if (ActionRecord.uac(MatrixSegment.pkp(), reader)) {
            SetSenaryBlock(new MatrixSegment());
            SenaryBlock().ReadContent(reader);
        }
        if (ActionRecord.uac(PathSegment.hsl(), reader)) {
            SetSeptenaryBlock(new PathSegment());
            SeptenaryBlock().ReadContent(reader);
        }
        if (ActionRecord.uac(ImageSegment.uay(), reader)) {
            SetOctonaryBlock(new ImageSegment());
            OctonaryBlock().ReadContent(reader);
        }
        if (ActionRecord.uac(LinkSegment.absz(), reader)) {
            SetNonaryBlock(new LinkSegment());
            NonaryBlock().ReadContent(reader);
        }
        if (ActionRecord.uac(GlyphSegment.adkz(), reader)) {
            SetDenaryBlock(new GlyphSegment());
            DenaryBlock().ReadContent(reader);
        }
        if (ActionRecord.uac(ShadingSegment.adkw(), reader)) {
            SetUndenaryBlock(new ShadingSegment());
            UndenaryBlock().ReadContent(reader);
        }
        // This repeats the MatrixSegment test already used for SenaryBlock; a matrix found at this
        // later position lands here, so which field it fills depends only on its place in the
        // sequence.
        if (ActionRecord.uac(MatrixSegment.pkp(), reader)) {
            SetDuodenaryBlock(new MatrixSegment());
            DuodenaryBlock().ReadContent(reader);
        }
        // Likewise, a PathSegment found this late goes to TredenaryBlock rather than
        // SeptenaryBlock.
        if (ActionRecord.uac(PathSegment.hsl(), reader)) {
            SetTredenaryBlock(new PathSegment());
            TredenaryBlock().ReadContent(reader);
        }
    }
    protected override void WriteEntries(System.IO.BinaryWriter writer) {
        // PrimaryBlock is replaced with a fresh value derived from CreateDefault, so whatever was
        // read earlier is discarded; its length is patched once the body has been written.
        SetPrimaryBlock(CreateDefault().uad());
        // The start position is kept so the primary block can be rewritten in place once the total
        // size is known, which requires a seekable BaseStream.
        long start = writer.BaseStream.Position;
        PrimaryBlock().WriteContent(writer);
        // Optional blocks are written only when non-null, in the same order ReadEntries probes
        // them, so a null field leaves that block out of the stream.
        if (SecondaryBlock() != null) {
            SecondaryBlock().WriteContent(writer);
        }
        // TertiaryBlock is written unconditionally; a null value here would throw.
        TertiaryBlock().WriteContent(writer);
        if (QuaternaryBlock() != null) {
            QuaternaryBlock().WriteContent(writer);
        }
        if (QuinaryBlock() != null) {
            QuinaryBlock().WriteContent(writer);
        }
        if (SenaryBlock() != null) {
            SenaryBlock().WriteContent(writer);
        }
        if (SeptenaryBlock() != null) {
            SeptenaryBlock().WriteContent(writer);
        }
        if (OctonaryBlock() != null) {
            OctonaryBlock().WriteContent(writer);
        }
        if (NonaryBlock() != null) {
            NonaryBlock().WriteContent(writer);
        }
        if (DenaryBlock() != null) {
            DenaryBlock().WriteContent(writer);
        }
        if (UndenaryBlock() != null) {
            UndenaryBlock().WriteContent(writer);
        }
        if (DuodenaryBlock() != null) {
            DuodenaryBlock().WriteContent(writer);
        }
        if (TredenaryBlock() != null) {
            TredenaryBlock().WriteContent(writer);
        }
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // The length passed to wdu leaves out 8 bytes counted from start; for example, start 100
        // and end 164 give 56. PrimaryBlock is then written over its first copy, which only works
        // if it produces the same number of bytes both times.
        PrimaryBlock().wdu(end - start - 8L);
        PrimaryBlock().WriteContent(writer);
        // Restoring the position leaves the writer after the whole record, so later writes append
        // instead of overwriting the body.
        writer.BaseStream.Position = end;
    }
    /// <summary>
    /// Only the two unconditional blocks are created here; the optional ones stay null until
    /// ReadEntries finds them or a setter assigns them.
    /// </summary>
    public ContainerRecord() {
        agnx = new ActionValue();
        agnz = new TextSegment();
    }
}
