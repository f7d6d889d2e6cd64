internal class SingleByteRecord : RecordBase {
    internal SingleByteRecord(byte value) {
        eml(4125);
        emh(18);
        emd = new byte[18];
        emd[0] = value;
    }
}
