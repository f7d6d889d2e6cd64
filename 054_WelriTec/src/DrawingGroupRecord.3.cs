internal partial class DrawingGroupRecord : OfficeArtRecord {
    private int owe;
    private int owf;
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetDrawingId() {
        return this.GetHeader().Instance;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDrawingId(int value) {
        this.GetHeader().Instance = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetShapeCount() {
        return owe;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShapeCount(int value) {
        owe = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetLastShapeId() {
        return owf;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLastShapeId(int value) {
        owf = value;
    }
    /// <summary>
    /// A new drawing record starts with a shape count of 1 and a last shape id of 0.
    /// </summary>
    internal DrawingGroupRecord(WelriTec.Document document) : base(WelriTec.Core.Escher.MSOFBT.msofbtDg, 0, document) {
        owe = 1;
    }
    /// <summary>
    /// The body is two 32-bit integers, shape count and then last shape id. WriteBody must use the
    /// same order.
    /// </summary>
    protected override void ReadBody(System.IO.Stream stream) {
        owe = BinaryIoHelper.ReadInt32(stream);
        owf = BinaryIoHelper.ReadInt32(stream);
    }
    protected override void WriteBody(System.IO.Stream stream) {
        BinaryIoHelper.WriteInt32(stream, owe);
        BinaryIoHelper.WriteInt32(stream, owf);
    }
    /// <summary>
    /// MemberwiseClone makes a shallow copy, and the document is then assigned again to the same reference,
    /// so the copy and the original share it.
    /// </summary>
    internal override OfficeArtRecord Duplicate() {
        DrawingGroupRecord copy = (DrawingGroupRecord)this.MemberwiseClone();
        copy.document = document;
        return copy;
    }
}
