/// <summary>
/// Variant of PropertySetCodec for recipient data: its header step only skips 7 bytes, so records
/// start at byte 8 and no header values are written to the cursor.
/// </summary>
internal class RecipPropertySetCodec : PropertySetCodec {
    public override void Generate(IRangeCursor kg, byte[] byteStr, ref int i) {
        int propsMarkPos = byteStr.Length;
        PropertySetCodec.Advance(ref i, 7, propsMarkPos);
    }

    public override IRemoteEntity Clone() {
        return new RecipPropertySetCodec();
    }

    public override string EntityName() {
        return "RecipPropertySet";
    }

    public override long EntityVersion() {
        return 9223372036854774804L;
    }
}
