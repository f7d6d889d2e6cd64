/*
 * Builds a record of type 2130 whose 12-byte payload is rebuilt from scratch by each of WriteRect,
 * WriteState and WriteMode. Only the content from the last call remains. Each method starts the
 * payload with the same two fixed bytes and fills offsets 4 to 11.
 */
using System;

internal class StatusPacket2 : PacketBase
{
    internal StatusPacket2()
    {
        this.SetRecordType((short)2130);
        return;
    }

    internal void WriteRect(int left, int top, int right, int bottom)
    {
        this.Size((short)12);
        this.data = new byte[this.Size()];
        byte[] bytes = new byte[] { 82, 8 };
        System.Array.Copy(bytes, 0, this.data, 0, 2);
        // Only the first two bytes of each int are copied, so on little-endian hosts values above
        // 65535 lose their high part.
        bytes = BitConverter.GetBytes(left);
        System.Array.Copy(bytes, 0, this.data, 4, 2);
        bytes = BitConverter.GetBytes(top);
        System.Array.Copy(bytes, 0, this.data, 6, 2);
        bytes = BitConverter.GetBytes(right);
        System.Array.Copy(bytes, 0, this.data, 8, 2);
        bytes = BitConverter.GetBytes(bottom);
        System.Array.Copy(bytes, 0, this.data, 10, 2);
        return;
    }

    internal void WriteState(int state)
    {
        this.Size((short)12);
        this.data = new byte[this.Size()];
        byte[] bytes = new byte[] { 82, 8 };
        System.Array.Copy(bytes, 0, this.data, 0, 2);
        // Only states 1 and 2 write anything past the header; any other value leaves bytes 4 to 11
        // as zero.
        switch (state)
        {
            case 1:
            {
                this.data[4] = (byte)13;
                return;
            }
            case 2:
            {
                this.data[4] = (byte)2;
                this.data[6] = (byte)5;
                this.data[8] = (byte)255;
                this.data[9] = (byte)255;
                return;
            }
            default:
            {
                break;
            }
        }
        return;
    }

    internal void WriteMode(int mode)
    {
        this.Size((short)12);
        this.data = new byte[this.Size()];
        byte[] bytes = new byte[] { 82, 8 };
        System.Array.Copy(bytes, 0, this.data, 0, 2);
        // As in WriteState, modes other than 1 and 2 leave just the header followed by zeros.
        switch (mode)
        {
            case 1:
            {
                this.data[4] = (byte)13;
                return;
            }
            case 2:
            {
                this.data[4] = (byte)4;
                this.data[8] = (byte)1;
                return;
            }
            default:
            {
                break;
            }
        }
        return;
    }
}
