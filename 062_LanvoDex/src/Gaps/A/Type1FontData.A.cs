// The Type 1 font data's raw font program under the names 015 EexecFontWriter uses: adjg() the bytes read back and
// decrypted (GetRawData), adjh(bytes) the program written after re-encoding (SetRawData).
internal partial class Type1FontData
{
    public byte[] adjg() { return GetRawData(); }

    public void adjh(byte[] value) { SetRawData(value); }
}
