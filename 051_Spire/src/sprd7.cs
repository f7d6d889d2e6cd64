/*
 * Reads and writes a byte field inside the buffer returned by ai(), starting at offset 3, with its
 * length given by a().
 */
using System;

internal class sprd7 : sprg1 {
    public sprd7(spraz A_0, ushort A_1, ushort A_2, byte[] A_3)
        : base(A_0, A_1, A_2, A_3) {
    }

    public byte[] b() {
        byte length = a();
        if (length > 0) {
            byte[] result = new byte[length];
            // A length of 4, for example, copies ai()[3] through ai()[6] into a fresh array.
            Array.Copy(ai(), 3, result, 0, result.Length);
            return result;
        }

        return null;
    }

    public void a(byte[] data) {
        byte length = a();
        if (length > 0) {
            // data must supply at least a() bytes, and a zero length leaves ai() unchanged.
            Array.Copy(data, 0, ai(), 3, length);
        }
    }
}
