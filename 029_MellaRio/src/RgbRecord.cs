/// <summary>
/// Builds record 475 from four bytes, storing the first argument after the other three.
/// </summary>
internal class RgbRecord : BiffRecord {
    internal RgbRecord(byte A_0, byte A_1, byte A_2, byte A_3) {
        this.recordId = 475;
        this.data = new byte[4];
        this.data[0] = A_1;
        this.data[1] = A_2;
        this.data[2] = A_3;
        this.data[3] = A_0;
    }
}
