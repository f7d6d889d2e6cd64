// The Type 1 font data's raw font program under the names 015 EexecFontWriter uses: adjg() the bytes read back and
// decrypted (GetRawData), adjh(bytes) the program written after re-encoding (SetRawData). 015 Caption2 (the Type 1 metrics): adjp()
// the font matrix holder (AffineMatrix of its values; 1/[0] = units per em), adjq() the 4-number font box (BoundingBox3 of [0..3]):
// the class's two array holders, declared one after the other like the two scrambled names (transformMatrix, hintTable).
// 015 PdfPageContentProcessor reads the private dictionary (GetPrivateDict) as adjh() for its blue zones.
internal partial class Type1FontData
{
    public byte[] adjg() { return GetRawData(); }

    public void adjh(byte[] value) { SetRawData(value); }

    public PrivateDictionary adjh() { return GetPrivateDict(); }

    public NumericArrayHolder adjp() { return GetTransformMatrix(); }

    public CoefficientSet adjq() { return GetHintTable(); }
}
