internal partial class OfficeArtFCalloutRule : Record {
    public OfficeArtRecordHeader GetHeader() {
        return acwm;
    }
    public long GetAdjust1() {
        return acwn;
    }
    public void SetAdjust1(long A_0) {
        acwn = A_0;
    }
    public long GetAdjust2() {
        return acwo;
    }
    public void SetAdjust2(long A_0) {
        acwo = A_0;
    }
    protected virtual void Validate() {
        // All four header checks must pass or parsing stops: the first, third and fourth getters
        // must read 0, 0 and 8, and the second must read 61463.
        if (GetHeader().vre() != 0 || GetHeader().vrc() != 61463 || GetHeader().vrb() != 0 || GetHeader().vrd() != 8L) {
            throw new System.Exception("'OfficeArtFCalloutRule' structure is not valid");
        }
    }
    protected override void Read(System.IO.BinaryReader A_0) {
        GetHeader().__n5feceb66ffc86f38d952786c(A_0);
        // Validation runs right after the header is read, so an invalid header throws before
        // either adjust value is read from the stream.
        Validate();
        // Adjust1 is read before Adjust2, and Write emits them in the same order; the two methods
        // must keep this order to round-trip.
        SetAdjust1(NumberIo.hlx(A_0));
        SetAdjust2(NumberIo.hlx(A_0));
    }
    protected override void Write(System.IO.BinaryWriter A_0) {
        // Write does not call Validate, so the header is written as it is currently held.
        GetHeader().__n353767b239099863e13ca954(A_0);
        NumberIo.hlw(A_0, GetAdjust1());
        NumberIo.hlw(A_0, GetAdjust2());
    }
    public OfficeArtFCalloutRule() {
    }
}
