/*
 * Reads and writes five 32-bit integers in the pattern 0, value, 64, 0, 10, where only the second
 * carries data. Read checks each fixed value in turn and throws at the first mismatch, which can
 * leave the stream partly consumed. Write emits the same constants, so its output always passes
 * Read.
 */
using LanvoDex.Actions;
using System;
using System.IO;
class ValueRecord2 : RecordBase
{
    private int value;
    internal int Value() { return value; }
    internal void Value(int A_0) { value = A_0; }
    protected override void Read(BinaryReader A_0)
    {
        if (BinaryHelper.ReadInt(A_0) != 0)
            throw new Exception(PdfNamedAction.Decrypt("ýÿýþüûúùû\x00þùø÷ööõúüûù÷èþÏÌÔÒýþüûúùû\x00þùø÷üûùúûþý\x00öõóö", 17));
        // Any int is accepted here without a range check.
        value = BinaryHelper.ReadInt(A_0);
        if (BinaryHelper.ReadInt(A_0) != 64)
            throw new Exception(PdfNamedAction.Decrypt("ýÿýþüûúùû\x00þùø÷ööõúüûù÷èþÏÌÖÎýþüûúùû\x00þùø÷üûùúûþý\x00öõóö", 17));
        if (BinaryHelper.ReadInt(A_0) != 0)
            throw new Exception(PdfNamedAction.Decrypt("ýÿýþüûúùû\x00þùø÷ööõúüûù÷èþÏÌÕÔýþüûúùû\x00þùø÷üûùúûþý\x00öõóö", 17));
        // The final fixed value is checked only after the 64 and the second 0 have matched.
        if (BinaryHelper.ReadInt(A_0) != 10)
            throw new Exception(PdfNamedAction.Decrypt("", 17));
    }
    protected override void Write(BinaryWriter A_0)
    {
        BinaryHelper.Write(A_0, 0);
        BinaryHelper.Write(A_0, value);
        BinaryHelper.Write(A_0, 64);
        BinaryHelper.Write(A_0, 0);
        BinaryHelper.Write(A_0, 10);
    }
}
