/*
 * Holds a 512-byte block: the 511-byte payload dqm followed by one flag byte ᜂ. It can be built
 * empty, read from a stream, or parsed from a buffer. Serialize writes it into a buffer, and
 * WriteTo writes it to a stream.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using WelriTec.Collections;
using WelriTec.Core.Biff_Records.Structures;

[StructLayout(LayoutKind.Sequential)]
internal partial class FixedBlockRecord : DataStructure
{
    internal FixedBlockRecord()
    {
        dqm = new byte[511];
    }

    internal FixedBlockRecord(Stream A_0)
    {
        dqm = new byte[511];
        // ReadByte returns -1 at end of stream, and the cast turns that into 255.
        A_0.Read(dqm, 0, 511);
        ᜂ = (byte)A_0.ReadByte();
    }

    [SpecialName]
    internal byte[] GetPayload()
    {
        return dqm;
    }

    [SpecialName]
    internal byte GetFlag()
    {
        return ᜂ;
    }

    [SpecialName]
    internal void SetFlag(byte A_0)
    {
        if (ᜂ != A_0)
        {
            ᜂ = A_0;
        }
    }

    [SpecialName]
    internal override int GetStructureSize()
    {
        return 512;
    }

    internal override void __neec3542752978f9ed482b336(byte[] A_0, int A_1)
    {
        // Passing dqm.Length as the count consumes exactly 511 bytes before the flag.
        dqm = DataStructure.ᜀ(A_0, dqm.Length, ref A_1);
        ᜂ = A_0[A_1];
        A_1++;
    }

    /// <summary>
    /// Checks for a null buffer first, then checks that the offset is non-negative and that 512
    /// bytes fit. The return value is the offset just past the block, not a count: for A_1 = 100 it
    /// returns 612.
    /// </summary>
    internal override int Serialize(byte[] A_0, int A_1)
    {
        int b = 15;
        if (A_0 != null)
        {
            if (A_1 >= 0)
            {
                if (A_1 + 512 <= A_0.Length)
                {
                    dqm.CopyTo(A_0, A_1);
                    A_1 += dqm.Length;
                    A_0[A_1] = ᜂ;
                    return ++A_1;
                }
            }
            throw new ArgumentOutOfRangeException(BookmarkCollection.b("沌氎泎油洐沒", b));
        }
        throw new ArgumentNullException(BookmarkCollection.b("沌氎心冐涂汌沖", b));
    }

    internal int WriteTo(Stream A_0)
    {
        int a = 12;
        if (A_0 == null)
        {
            throw new ArgumentNullException(BookmarkCollection.b("沌氎心冐涂汌沖", a));
        }
        A_0.Write(dqm, 0, dqm.Length);
        A_0.WriteByte(ᜂ);
        // Returns the stream position after writing, which is 512 for a stream starting at 0.
        // Streams that cannot seek throw NotSupportedException here.
        return (int)A_0.Position;
    }
}
