/*
 * Serializes a record tagged 0xF008 whose payload is the jl pair set to 2 and 1025. Both a
 * overloads write the header through sprhx.a, then f() bytes of the packed jl, either to a spref
 * or into an array at A_1. a() sums the header and jl sizes.
 */
using System;

internal partial class sprcp : spraj
{
    public sprcp(ushort A_0, ushort A_1) :
        base(A_0, A_1) { }

    public override void a(spref A_0)
    {
        sprcp.jl data;
        data.ro = 2U;
        data.b = 1025U;
        sprhx.a((ushort)0xF008, g(), e(), f(), A_0);
        byte[] array = sprcp.jl.a(data);
        A_0.b(array, f());
    }

    public override void a(byte[] A_0, ref int A_1)
    {
        sprcp.jl data;
        data.ro = 2U;
        data.b = 1025U;
        sprhx.a((ushort)0xF008, g(), e(), f(), A_0, ref A_1);
        byte[] array = sprcp.jl.a(data);
        System.Array.Copy(array, 0, A_0, A_1, f());
        // Leaves A_1 just past the payload, so the next record can be written there.
        A_1 += f();
    }

    public override unsafe int a()
    {
        return sizeof(sprfz) + sizeof(sprcp.jl);
    }

    private partial struct jl
    {
        public uint ro;
        public uint b;

        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "CopyMemory")]
        private static extern void CopyMemory(IntPtr A_0, IntPtr A_1, int A_2);

        public static unsafe int a()
        {
            return sizeof(sprcp.jl);
        }
    }
}
