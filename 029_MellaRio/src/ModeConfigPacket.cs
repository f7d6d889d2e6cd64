/*
 * Builds the 16-byte body of record 0x809. WriteHeader allocates the array and sets fixed bytes,
 * with bytes 4–5 chosen by the sheet context. Each constructor then fills bytes 2–3, either with a
 * fixed 0x05 or from a ChannelMode. ApplyLength may later overwrite bytes 12–15.
 */
using System;

internal class ModeConfigPacket : PacketBase
{
    internal ModeConfigPacket(SheetContext context)
    {
        WriteHeader(context);

        Data[2] = 0x05;
        Data[3] = 0x00;
    }


    internal ModeConfigPacket(ChannelMode mode, SheetContext context)
    {
        WriteHeader(context);

        WriteMode(mode);

        // Replaces the 0x04 that WriteHeader put in byte 13, so it must come after the header
        // call.
        Data[13] = 0x03;
    }


    private void WriteHeader(SheetContext context)
    {
        SetCode((Int16)0x809);
        SetLength(16);
        Data = new Byte[16];
        Data[1] = 0x06;
        switch (context)
        {
            case SheetContext.Extended:
                Data[4] = 0x7C;
                Data[5] = 0x20;
                break;
            default:
                Data[4] = 0x17;
                Data[5] = 0x19;
                break;
        }
        Data[6] = 0xCD;
        Data[7] = 0x07;
        Data[8] = 0xC9;
        Data[9] = 0xC0;
        Data[12] = 0x06;
        Data[13] = 0x04;
    }

    private void WriteMode(ChannelMode mode)
    {
        switch (mode)
        {
            case ChannelMode.Chart:
                this.Data[2] = (Byte)0x20;
                this.Data[3] = 0x00;
                break;
            case ChannelMode.Macro:
                this.Data[2] = (Byte)0x40;
                this.Data[3] = 0x00;
                break;
            case ChannelMode.Standard:
                this.Data[2] = (Byte)0x10;
                this.Data[3] = 0x00;
                break;
            // Modes not listed get the same bytes as Standard.
            default:
                this.Data[2] = 0x10;
                this.Data[3] = 0x00;
                break;
        }
    }

    internal void ApplyLength(Int32 value)
    {
        // Overwrites all of bytes 12–15 in BitConverter's machine byte order, including the bytes
        // 12 and 13 set by either constructor.
        Array.Copy(BitConverter.GetBytes(value), 0, this.Data, 12, 4);
    }
}
