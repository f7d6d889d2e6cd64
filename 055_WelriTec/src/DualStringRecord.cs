/*
 * Holds one text as an ASCII byte array ᜃ and a UTF-16 byte array ᜄ, with the value ᜁ between
 * them. Built from a string, it encodes both forms. Built from an input stream, it reads every
 * byte and splits them where the scan finds ᜁ. Write lays the parts out for an output stream.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using WelriTec.Collections;
using WelriTec.Core.Biff_Records.Structures;

internal partial class DualStringRecord : DataStructure
{
    internal DualStringRecord(InputStream A_0)
    {
        byte[] array = new byte[A_0.Length];
        A_0.Read(array, 0, array.Length);
        __neec3542752978f9ed482b336(array, 0);
    }

    internal DualStringRecord(string A_0)
    {
        ᜅ = A_0;
        ᜃ = new ASCIIEncoding().GetBytes(ᜅ);
        ᜄ = new UnicodeEncoding().GetBytes(ᜅ);
    }

    [SpecialName]
    internal override int GetStructureSize()
    {
        // Until both encodings are set, the size is 0.
        if (ᜃ == null)
        {
            return 0;
        }
        if (ᜄ == null)
        {
            return 0;
        }
        return ᜃ.Length + ᜄ.Length + 4 + 8;
    }

    internal override void __neec3542752978f9ed482b336(byte[] A_0, int A_1)
    {
        int num = 0;
        int num2 = 0;
        int num3 = A_0.Length;
        while (num2 < num3)
        {
            // After the first read, num steps back 3, so the scan slides through the buffer. The
            // scan stops at the first value equal to ᜁ or after A_0.Length tries.
            if (num > 0)
            {
                num -= 3;
            }
            int num4 = DataStructure.ᜃ(A_0, ref num);
            if (num4 == ᜁ)
            {
                break;
            }
            num2++;
        }
        // The ASCII part is the first num - 4 bytes, and 4 more bytes are skipped. In a 30-byte
        // buffer with num 12, ASCII gets 8 bytes and UTF-16 gets 30 - 8 - 4 = 18 bytes.
        byte[] array = new byte[num - 4];
        int num5 = 0;
        ᜃ = DataStructure.ᜀ(A_0, num - 4, ref num5);
        num5 += 4;
        int num6 = A_0.Length - array.Length - 4;
        ᜄ = DataStructure.ᜀ(A_0, num6, ref num5);
    }

    internal override int Serialize(byte[] A_0, int A_1)
    {
        // Writing into a byte array always throws, because output goes through Write.
        throw new NotImplementedException(BookmarkCollection.b("淈毊汌浮", 10));
    }

    internal void Write(OutputStream A_0)
    {
        // The layout is: a length byte in a 2-byte slot, the ASCII bytes, two skipped bytes, the
        // bytes of ᜁ, another 2-byte length slot, and then the UTF-16 bytes.
        byte[] array = new byte[Length];
        int num = 0;
        array[num] = (byte)ᜃ.Length;
        num += 2;
        DataStructure.ᜀ(array, ref num, ᜃ);
        num += 2;
        DataStructure.ᜀ(array, ref num, BitConverter.GetBytes(ᜁ));
        array[num] = (byte)ᜃ.Length;
        num += 2;
        DataStructure.ᜀ(array, ref num, ᜄ);
        A_0.Write(array, 0, array.Length);
    }
}
