internal partial class CompositeRecord : RecordBase {
    /// <summary>
    /// The twelfth and thirteenth children reuse the ElementSix and ElementSeven types, which gives
    /// each of those types a second slot. Only the first and third children are created by the
    /// constructor. The rest stay null until Read matches their header or a setter assigns them.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ElementOne GetFirstChild() { return aisp; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFirstChild(ElementOne value) { aisp = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ElementTwo GetSecondChild() { return aisq; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondChild(ElementTwo value) { aisq = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ElementThree GetThirdChild() { return aisr; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetThirdChild(ElementThree value) { aisr = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ElementFour GetFourthChild() { return aiss; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFourthChild(ElementFour value) { aiss = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ElementFive GetFifthChild() { return aist; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFifthChild(ElementFive value) { aist = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ElementSix GetSixthChild() { return aisu; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSixthChild(ElementSix value) { aisu = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ElementSeven GetSeventhChild() { return aisv; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSeventhChild(ElementSeven value) { aisv = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ElementEight GetEighthChild() { return aisw; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetEighthChild(ElementEight value) { aisw = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ElementNine GetNinthChild() { return aisx; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetNinthChild(ElementNine value) { aisx = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ElementTen GetTenthChild() { return aisy; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetTenthChild(ElementTen value) { aisy = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ElementEleven GetEleventhChild() { return aisz; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetEleventhChild(ElementEleven value) { aisz = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ElementSix GetTwelfthChild() { return aita; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetTwelfthChild(ElementSix value) { aita = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ElementSeven GetThirteenthChild() { return aitb; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetThirteenthChild(ElementSeven value) { aitb = value; }
    /// <summary>
    /// Read checks the stream against the header built here, and Write derives a fresh first child
    /// from it. Changing these values changes both directions at once.
    /// </summary>
    public static HeaderBuilder CreateDefault() { var header = new HeaderBuilder(); header.uvk(15); header.uvi((short)0); header.uvi(61444); return header; }
    protected override void Read(System.IO.BinaryReader reader) {
        int key = 5;
        // The stream must match the default header. If it does not, the exception message comes
        // from PdfNamedAction.b with an empty string and key 5.
        if (!HeaderBuilder.uvh(CreateDefault(), reader)) { throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key)); }
        // The first and third children always exist from the constructor, so they are read without
        // any header test.
        GetFirstChild().__n5feceb66ffc86f38d952786c(reader);
        // Each optional child is created only when HeaderBuilder.uvh matches its type's static
        // header against the reader. The order of these tests is therefore the order in which the
        // children are expected in the stream.
        if (HeaderBuilder.uvh(ElementTwo.adgr(), reader)) { SetSecondChild(new ElementTwo()); GetSecondChild().__n5feceb66ffc86f38d952786c(reader); }
        GetThirdChild().__n5feceb66ffc86f38d952786c(reader);
        // The fourth child has no header test of its own. It is read only when the third child,
        // just read, reports agyc() true and agxz() false.
        if (GetThirdChild().agyc() && !GetThirdChild().agxz()) { SetFourthChild(new ElementFour()); GetFourthChild().__n5feceb66ffc86f38d952786c(reader); }
        if (HeaderBuilder.uvh(ElementFive.agyp(), reader)) { SetFifthChild(new ElementFive()); GetFifthChild().__n5feceb66ffc86f38d952786c(reader); }
        if (HeaderBuilder.uvh(ElementSix.pwj(), reader)) { SetSixthChild(new ElementSix()); GetSixthChild().__n5feceb66ffc86f38d952786c(reader); }
        if (HeaderBuilder.uvh(ElementSeven.hte(), reader)) { SetSeventhChild(new ElementSeven()); GetSeventhChild().__n5feceb66ffc86f38d952786c(reader); }
        if (HeaderBuilder.uvh(ElementEight.uwd(), reader)) { SetEighthChild(new ElementEight()); GetEighthChild().__n5feceb66ffc86f38d952786c(reader); }
        if (HeaderBuilder.uvh(ElementNine.adhc(), reader)) { SetNinthChild(new ElementNine()); GetNinthChild().__n5feceb66ffc86f38d952786c(reader); }
        if (HeaderBuilder.uvh(ElementTen.afgs(), reader)) { SetTenthChild(new ElementTen()); GetTenthChild().__n5feceb66ffc86f38d952786c(reader); }
        if (HeaderBuilder.uvh(ElementEleven.afgp(), reader)) { SetEleventhChild(new ElementEleven()); GetEleventhChild().__n5feceb66ffc86f38d952786c(reader); }
        // A header matched by pwj or hte here goes to the twelfth or thirteenth slot. One matched
        // at the sixth check fills the sixth child, while one matched only after the eleventh
        // check fills the twelfth; ElementSeven works the same way with the seventh and
        // thirteenth.
        if (HeaderBuilder.uvh(ElementSix.pwj(), reader)) { SetTwelfthChild(new ElementSix()); GetTwelfthChild().__n5feceb66ffc86f38d952786c(reader); }
        if (HeaderBuilder.uvh(ElementSeven.hte(), reader)) { SetThirteenthChild(new ElementSeven()); GetThirteenthChild().__n5feceb66ffc86f38d952786c(reader); }
    }
    protected override void Write(System.IO.BinaryWriter writer) {
        // The first child is replaced on every write by one made from CreateDefault().uvi(), so
        // any first child set beforehand is discarded.
        SetFirstChild(CreateDefault().uvi());
        // The start position is saved so the first child can be written twice: first as a
        // placeholder, then again once the total size is known. Setting BaseStream.Position
        // requires a seekable stream and throws NotSupportedException otherwise.
        long start = writer.BaseStream.Position;
        GetFirstChild().__n06de973bb45531d52cdbd483(writer);
        // Children go out in Read's order, and null ones are skipped to match Read's header tests.
        // The fourth child is written whenever it is set, but Read only looks for it when the
        // third child's agyc() is true and agxz() false, so the two must agree.
        if (GetSecondChild() != null) { GetSecondChild().__n06de973bb45531d52cdbd483(writer); }
        GetThirdChild().__n06de973bb45531d52cdbd483(writer);
        if (GetFourthChild() != null) { GetFourthChild().__n06de973bb45531d52cdbd483(writer); }
        if (GetFifthChild() != null) { GetFifthChild().__n06de973bb45531d52cdbd483(writer); }
        if (GetSixthChild() != null) { GetSixthChild().__n06de973bb45531d52cdbd483(writer); }
        if (GetSeventhChild() != null) { GetSeventhChild().__n06de973bb45531d52cdbd483(writer); }
        if (GetEighthChild() != null) { GetEighthChild().__n06de973bb45531d52cdbd483(writer); }
        if (GetNinthChild() != null) { GetNinthChild().__n06de973bb45531d52cdbd483(writer); }
        if (GetTenthChild() != null) { GetTenthChild().__n06de973bb45531d52cdbd483(writer); }
        if (GetEleventhChild() != null) { GetEleventhChild().__n06de973bb45531d52cdbd483(writer); }
        if (GetTwelfthChild() != null) { GetTwelfthChild().__n06de973bb45531d52cdbd483(writer); }
        if (GetThirteenthChild() != null) { GetThirteenthChild().__n06de973bb45531d52cdbd483(writer); }
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // xcy receives the total bytes written minus 8. For example, with start 100 and end 220 it
        // gets 220 - 100 - 8 = 112. The rewrite at start must take exactly as many bytes as the
        // first write, or it would overwrite the children that follow.
        GetFirstChild().xcy(end - start - 8L);
        GetFirstChild().__n06de973bb45531d52cdbd483(writer);
        // Restoring the position to end leaves the writer after the whole record, as if it had
        // been written in one pass.
        writer.BaseStream.Position = end;
    }
    public CompositeRecord() { aisp = new ElementOne(); aisr = new ElementThree(); }
}
