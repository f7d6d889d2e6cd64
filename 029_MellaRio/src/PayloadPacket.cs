/*
 * Builds record 0x1AA from an array formula. The range box is written from offset 0 and the
 * formula bytes from offset 0x11 (17), and the array is sized to hold both.
 */
using System;

internal class PayloadPacket : RecordBase2
{
    internal PayloadPacket(ArrayFormula formula)
    {
        this.Code = 0x1AA;
        int num = formula.GetFormula().Length;
        this.Data = new byte[0x11 + num];
        BinaryCodec.WriteBox(formula.GetRange(), this.Data, 0);
        Array.Copy(formula.GetFormula(), 0, this.Data, 0x11, num);
    }

}
