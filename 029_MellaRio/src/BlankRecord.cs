/// <summary>
/// Record with tag 425; ClearData sets size 87 and an empty payload.
/// </summary>
internal class BlankRecord : PacketBase {
    internal BlankRecord() {
        Tag(425);
    }

    internal void ClearData() {
        Size(87);
        data = new byte[] { };
    }
}
