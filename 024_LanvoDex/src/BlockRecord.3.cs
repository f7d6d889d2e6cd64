internal partial class BlockRecord : RecordBase {
    [System.Runtime.CompilerServices.SpecialName]
    internal SubRecord GetFirstPart() { return airh; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFirstPart(SubRecord value) { airh = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal SubRecord GetSecondPart() { return airi; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSecondPart(SubRecord value) { airi = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal SubRecord GetThirdPart() { return airj; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetThirdPart(SubRecord value) { airj = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal SubRecord GetFourthPart() { return airk; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFourthPart(SubRecord value) { airk = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal SubRecord GetFifthPart() { return airl; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFifthPart(SubRecord value) { airl = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal SubRecord GetSixthPart() { return airm; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSixthPart(SubRecord value) { airm = value; }
    /// <summary>
    /// Read first requires the value returned by BinaryHelper.huh to be 24, the same marker Write
    /// puts first, and throws otherwise. The exception message is built by PdfNamedAction.b from an
    /// empty string and key 11.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader) {
        int key = 11; if (BinaryHelper.huh(reader) != 24) { throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key)); }
        // The six sub-records then read their own bytes in first-to-sixth order. A null stored
        // through any setter makes this throw a NullReferenceException.
        GetFirstPart().__n5feceb66ffc86f38d952786c(reader); GetSecondPart().__n5feceb66ffc86f38d952786c(reader); GetThirdPart().__n5feceb66ffc86f38d952786c(reader); GetFourthPart().__n5feceb66ffc86f38d952786c(reader); GetFifthPart().__n5feceb66ffc86f38d952786c(reader); GetSixthPart().__n5feceb66ffc86f38d952786c(reader); }
    /// <summary>
    /// Write mirrors Read: it writes 24 as a short, then the six sub-records in the same order.
    /// Changing the order here without changing Read breaks round trips.
    /// </summary>
    protected override void Write(System.IO.BinaryWriter writer) { BinaryHelper.huh(writer, (short)24);
        GetFirstPart().__n06de973bb45531d52cdbd483(writer); GetSecondPart().__n06de973bb45531d52cdbd483(writer); GetThirdPart().__n06de973bb45531d52cdbd483(writer); GetFourthPart().__n06de973bb45531d52cdbd483(writer); GetFifthPart().__n06de973bb45531d52cdbd483(writer); GetSixthPart().__n06de973bb45531d52cdbd483(writer); }
    /// <summary>
    /// All six sub-records are created up front, so Read and Write can call into each one without a
    /// null check.
    /// </summary>
    public BlockRecord() { airh = new SubRecord(); airi = new SubRecord(); airj = new SubRecord(); airk = new SubRecord(); airl = new SubRecord(); airm = new SubRecord(); }
}
