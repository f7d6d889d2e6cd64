/*
 * Reads and writes a composite record in this order: a 34-byte FibBase header, a block of 2-byte
 * units counted by the header, a 2-byte count with that many 4-byte entries, and a 2-byte count
 * with that many 8-byte entries. ReadFrom fills the parts from a stream, and Serialize writes them
 * back in the same order. GetStructureSize adds the same parts, so callers can size the buffer
 * before writing.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using WelriTec.Collections;
using WelriTec.Core.Biff_Records.Structures;

internal partial class ComplexTableRecord : DataStructure
{
    [SpecialName]
    internal override int GetStructureSize()
    {
        // Adds the 34-byte header and the two 2-byte counts to values taken from the three section
        // objects.
        return 34 + ᜅ.ᜊ() + 2 + this.ᜇ.ᜍ() + 2 + ᜉ.ᜀ();
    }

    public void ReadFrom(Stream A_0, bool A_1)
    {
        byte[] array = new byte[34];
        A_0.Read(array, 0, 34);
        ObjectConverter.ᜀ().ᜀ(array, ᜄ);
        // When A_1 is true, the stored ᜊ overrides the header's count; otherwise ᜊ is taken from
        // the header. A count of 5 reads 10 bytes.
        if (A_1)
        {
            ᜄ.ᜏ = ᜊ;
        }
        else
        {
            ᜊ = ᜄ.ᜏ;
        }
        byte[] array2 = new byte[ᜄ.ᜏ * 2];
        A_0.Read(array2, 0, array2.Length);
        ᜅ.ᜀ(array2);
        // The first two bytes of the header buffer are reused for each 16-bit count.
        A_0.Read(array, 0, 2);
        ᜆ = BitConverter.ToUInt16(array, 0);
        // The entry count follows the same rule, so 3 entries read 12 bytes.
        if (A_1)
        {
            ᜆ = ᜋ;
        }
        else
        {
            ᜋ = ᜆ;
        }
        array2 = new byte[ᜆ * 4];
        A_0.Read(array2, 0, array2.Length);
        this.ᜇ.__neaa93b72becc065d0664707f(array2);
        A_0.Read(array, 0, 2);
        ᜈ = BitConverter.ToUInt16(array, 0);
        array2 = new byte[ᜈ * 8];
        A_0.Read(array2, 0, array2.Length);
        ᜉ.__neaa93b72becc065d0664707f(array2);
    }

    /// <summary>
    /// A_1 is the write cursor, and num is the total that gets returned.
    /// </summary>
    internal override int Serialize(byte[] A_0, int A_1)
    {
        ObjectConverter.ᜀ().ᜀ(ᜄ, A_0, A_1, 34);
        int num = 34;
        A_1 += 34;
        int num2 = ᜅ.ᜀ(A_0, A_1);
        A_1 += num2;
        num += num2;
        BitConverter.GetBytes(ᜆ).CopyTo(A_0, A_1);
        A_1 += 2;
        num += 2;
        num2 = this.ᜇ.__n852702052147b7bb46659040(A_0, A_1);
        A_1 += num2;
        num += num2;
        BitConverter.GetBytes(ᜈ).CopyTo(A_0, A_1);
        A_1 += 2;
        num += 2;
        num2 = ᜉ.__n852702052147b7bb46659040(A_0, A_1);
        A_1 += num2;
        num += num2;
        return num;
    }

    internal override void __neec3542752978f9ed482b336(byte[] A_0, int A_1)
    {
        // Parsing from a byte array always throws here, because input is read through ReadFrom.
        throw new Exception(BookmarkCollection.b("氧汌沔泞沍酌汦潄准", 7));
    }

    public ComplexTableRecord()
    {
        // All four parts exist from construction, so the size and write calls can reach them
        // before any read.
        ᜄ = new FibBase();
        ᜅ = new ByteString();
        this.ᜇ = new RecordList();
        ᜉ = new TableData();
    }
}
