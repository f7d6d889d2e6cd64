/*
 * Maps a fixed header whose fields are parsed and written in the same order by a cursor passed by
 * ref. The parse and Serialize methods must stay in step, because the line order is the byte
 * layout. The size is the stored value ᜀ and is not computed from the fields. ComplexTableRecord
 * reads and writes this header as 34 bytes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using WelriTec.Core.Biff_Records.Structures;

[StructLayout(LayoutKind.Explicit)]
[CLSCompliant(false)]
internal partial class FibBase : DataStructure
{
    [SpecialName]
    internal override int GetStructureSize()
    {
        // Returns the stored ᜀ and does not recompute it from the fields.
        return ᜀ;
    }

    internal override void __neec3542752978f9ed482b336(byte[] A_0, int A_1)
    {
        // Each helper advances A_1 by ref, so reordering these lines shifts every later field.
        this.ᜁ = DataStructure.ᜁ(A_0, ref A_1);
        ᜂ = DataStructure.ᜁ(A_0, ref A_1);
        ᜃ = DataStructure.ᜁ(A_0, ref A_1);
        ᜄ = DataStructure.ᜁ(A_0, ref A_1);
        ᜅ = DataStructure.ᜄ(A_0, ref A_1);
        ᜆ = DataStructure.ᜁ(A_0, ref A_1);
        this.ᜇ = DataStructure.ᜁ(A_0, ref A_1);
        ᜈ = DataStructure.ᜃ(A_0, ref A_1);
        // Two single bytes are copied directly, and the cursor is advanced by hand.
        ᜉ = A_0[A_1];
        A_1++;
        ᜊ = A_0[A_1];
        A_1++;
        ᜋ = DataStructure.ᜁ(A_0, ref A_1);
        this.ᜌ = DataStructure.ᜁ(A_0, ref A_1);
        ᜍ = DataStructure.ᜀ(A_0, ref A_1);
        ᜎ = DataStructure.ᜀ(A_0, ref A_1);
        ᜏ = DataStructure.ᜁ(A_0, ref A_1);
    }

    internal override int Serialize(byte[] A_0, int A_1)
    {
        // Mirrors the parse order exactly, including the two bare bytes.
        DataStructure.ᜀ(A_0, ref A_1, this.ᜁ);
        DataStructure.ᜀ(A_0, ref A_1, ᜂ);
        DataStructure.ᜀ(A_0, ref A_1, ᜃ);
        DataStructure.ᜀ(A_0, ref A_1, ᜄ);
        DataStructure.ᜀ(A_0, ref A_1, ᜅ);
        DataStructure.ᜀ(A_0, ref A_1, ᜆ);
        DataStructure.ᜀ(A_0, ref A_1, this.ᜇ);
        DataStructure.ᜀ(A_0, ref A_1, ᜈ);
        A_0[A_1] = ᜉ;
        A_1++;
        A_0[A_1] = ᜊ;
        A_1++;
        DataStructure.ᜀ(A_0, ref A_1, ᜋ);
        DataStructure.ᜀ(A_0, ref A_1, this.ᜌ);
        DataStructure.ᜀ(A_0, ref A_1, ᜍ);
        DataStructure.ᜀ(A_0, ref A_1, ᜎ);
        DataStructure.ᜀ(A_0, ref A_1, ᜏ);
        // Returns ᜀ no matter how far A_1 moved.
        return ᜀ;
    }

    public FibBase()
    {
    }
}
