internal class BlankRecord : RecordBase {
    internal BlankRecord() {
        eml(425);
    }

    internal void ClearData() {
        emh(87);
        emd = new byte[] { };
    }
}
