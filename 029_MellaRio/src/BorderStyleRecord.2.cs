/*
 * Builds a 4-byte record (code 659) that pairs a 16-bit index in bytes 0-1 with a style byte and a
 * trailing 255, or, for a custom name, a length-prefixed UTF-16 string. SetBorderStyle picks one
 * of six fixed payloads. SetBorderStyleIndex patches an index and a style into the default
 * payload. SetBorderName either chooses a fixed payload or builds the variable-length named form,
 * then writes the index in both cases. Each call replaces Data entirely, so the last call wins.
 */
using System;
using System.Text;

internal class BorderStyleRecord : PacketBase
{
    internal BorderStyleRecord()
    {
        SetRecordCode(659);
        SetLength(4);
    }

    internal void SetBorderStyle(int style)
    {
        // Style 0 and any value outside 1-5 share the default payload. In every template, bytes
        // 0-1 read low byte first as 0x80xx, the same bit 15 that the other methods set with index
        // |= 32768.
        switch (style)
        {
            case 0:
            default:
                Data = new byte[]
                {
                    16,
                    128,
                    5,
                    byte.MaxValue
                };
                return;
            case 1:
                Data = new byte[]
                {
                    0,
                    128,
                    0,
                    byte.MaxValue
                };
                return;
            case 2:
                Data = new byte[]
                {
                    17,
                    128,
                    4,
                    byte.MaxValue
                };
                return;
            case 3:
                Data = new byte[]
                {
                    18,
                    128,
                    7,
                    byte.MaxValue
                };
                return;
            case 4:
                Data = new byte[]
                {
                    19,
                    128,
                    3,
                    byte.MaxValue
                };
                return;
            case 5:
                Data = new byte[]
                {
                    20,
                    128,
                    6,
                    byte.MaxValue
                };
                return;
        }
    }

    internal void SetBorderStyleIndex(ushort index, byte style)
    {
        Data = new byte[]
        {
            16,
            128,
            5,
            byte.MaxValue
        };
        // Sets bit 15 so the index matches the fixed templates. For example, index 5 becomes
        // 0x8005 and is stored as 5 then 128. Byte 3 keeps the 255 from the default template.
        index |= 32768;
        Array.Copy(BitConverter.GetBytes(index), 0, Data, 0, 2);
        Data[2] = style;
    }

    internal void SetBorderName(ushort index, string name)
    {
        // The fixed branches only choose a 4-byte template and do not call SetLength. The copy
        // after the chain overwrites bytes 0-1 with the index, so each template's first two bytes
        // only act as placeholders.
        if (name == "")
        {
            Data = new byte[]
            {
                0,
                128,
                0,
                byte.MaxValue
            };
            index |= 32768;
        }
        else if (name == "")
        {
            Data = new byte[]
            {
                19,
                128,
                3,
                byte.MaxValue
            };
            index |= 32768;
        }
        else if (name == "")
        {
            Data = new byte[]
            {
                17,
                128,
                4,
                byte.MaxValue
            };
            index |= 32768;
        }
        else if (name == "")
        {
            Data = new byte[]
            {
                16,
                128,
                5,
                byte.MaxValue
            };
            index |= 32768;
        }
        else if (name == "")
        {
            Data = new byte[]
            {
                20,
                128,
                6,
                byte.MaxValue
            };
            index |= 32768;
        }
        else if (name == "")
        {
            Data = new byte[]
            {
                18,
                128,
                7,
                byte.MaxValue
            };
            index |= 32768;
        }
        else if (name == "")
        {
            Data = new byte[]
            {
                21,
                128,
                8,
                byte.MaxValue
            };
            index |= 32768;
        }
        else if (name == "")
        {
            Data = new byte[]
            {
                22,
                128,
                9,
                byte.MaxValue
            };
            index |= 32768;
        }
        else
        {
            // In the custom form, the length is the UTF-16 byte count plus a 5-byte header. For
            // example, a 4-character name takes 8 bytes and gives a 13-byte record, with 4 in
            // bytes 2-3, 1 in byte 4 and the text from byte 5.
            byte[] bytes = Encoding.Unicode.GetBytes(name);
            SetLength((short)(bytes.Length + 5));
            Data = new byte[GetLength()];
            Array.Copy(BitConverter.GetBytes((ushort)name.Length), 0, Data, 2, 2);
            Data[4] = 1;
            Array.Copy(bytes, 0, Data, 5, bytes.Length);
        }
        // Runs after every branch and copies the two index bytes to offset 0. Only the fixed
        // branches have set bit 15, so index 3 is stored as 3,128 there and as 3,0 in the custom
        // form.
        Array.Copy(BitConverter.GetBytes(index), Data, 2);
    }
}
