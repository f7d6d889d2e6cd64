/*
 * Builds the six-byte body of record 0x1D1. The source's kind code goes in bytes 0–3. Byte 4 gets
 * 4 when the source has an option and 2 when it is not default.
 */
using System;

internal class AddressPacket : RecordBase2
{
    internal AddressPacket()
    {
        this.Code = 0x1D1;
    }

    internal void WriteAddress(AddressSource source)
    {
        this.Data = new byte[6];
        Array.Copy(BitConverter.GetBytes(ValueConverter2.ToCode(source.GetKind())), 0, this.Data, 0, 4);
        if (source.HasOption() == true)
            this.Data[4] |= 4;
        if (source.IsDefault() == false)
            this.Data[4] |= 2;
    }

}
