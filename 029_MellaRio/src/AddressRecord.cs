internal class AddressRecord : BiffRecord {
    internal AddressRecord(ColorValue2 A_0, Workbook2 A_1) {
        this.recordId = 564;
        this.data = new byte[8];
        this.WriteCellValue(this.data, 0, A_0, 0, A_1);
    }
}
