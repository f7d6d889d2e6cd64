/*
 * Extends the pair record with three more 16-bit fields, written after the base pair and followed
 * by a fixed block of zero bytes. The extra fields start at zero and change only through their
 * setters.
 */
using System;

internal class UShortTripleRecord : UShortPairRecord
{
    private ushort firstExtra;
    private ushort secondExtra;
    private ushort thirdExtra;
    public UShortTripleRecord(ushort first, ushort second)
        : base(first, second)
    {
    }
    public override void WriteTo(byte[] buffer, ref int offset)
    {
        // The base pair is written first, so the extras start 4 bytes past the original offset.
        base.WriteTo(buffer, ref offset);
        byte[] bytes = BitConverter.GetBytes(this.firstExtra);
        Array.Copy(bytes, 0, buffer, offset, bytes.Length);
        offset += bytes.Length;
        bytes = BitConverter.GetBytes(this.secondExtra);
        Array.Copy(bytes, 0, buffer, offset, bytes.Length);
        offset += bytes.Length;
        bytes = BitConverter.GetBytes(this.thirdExtra);
        Array.Copy(bytes, 0, buffer, offset, bytes.Length);
        offset += bytes.Length;
        // Twelve zero bytes pad the record, so one call advances the offset by 4 + 6 + 12 = 22
        // bytes in total. The buffer must be non-null and must have that much room from the
        // starting offset.
        bytes = new byte[12];
        Array.Copy(bytes, 0, buffer, offset, bytes.Length);
        offset += bytes.Length;
    }
    public ushort FirstExtra()
    {
        return this.firstExtra;
    }
    public void FirstExtra(ushort value)
    {
        this.firstExtra = value;
    }
    public ushort SecondExtra()
    {
        return this.secondExtra;
    }
    public void SecondExtra(ushort value)
    {
        this.secondExtra = value;
    }
    public ushort ThirdExtra()
    {
        return this.thirdExtra;
    }
    public void ThirdExtra(ushort value)
    {
        this.thirdExtra = value;
    }
}
