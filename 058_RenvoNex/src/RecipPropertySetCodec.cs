internal class RecipPropertySetCodec : PropertySetCodec {
    /// <summary>
    /// Recipient property sets have only a 7-byte header with no fields to read, so only the
    /// position is moved.
    /// </summary>
    public override void Generate(IRangeCursor kg, byte[] byteStr, ref int i) {
        int propsMarkPos = byteStr.Length;
        PropertySetCodec.Advance(ref i, 7, propsMarkPos);
    }

    public override IRemoteEntity __n5feceb66ffc86f38d952786c() {
        return new RecipPropertySetCodec();
    }

    public override string Name2() {
        return "RecipPropertySet";
    }

    public override long Marker() {
        return 9223372036854774804L;
    }
}
