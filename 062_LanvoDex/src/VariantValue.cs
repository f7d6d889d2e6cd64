/*
 * Wraps an arbitrary object in a struct and converts it on demand to scalars, text, raw bytes or
 * typed arrays. The scalar getters defer to System.Convert. The array getters branch on the stored
 * runtime type: an array already of the requested type is returned as is, other numeric arrays are
 * cast element by element, and a byte[] is split into fixed-width chunks through BitConverter.
 * Strings and byte[] go through ByteArrayUtil.cva for text conversion. For a null or unsupported
 * stored type, the array and byte getters return null.
 */
using System;
using System.Text;

internal struct VariantValue
{
    /// <summary>
    /// Holds the wrapped object unchanged; in default(VariantValue) it is null, so every array and
    /// byte getter returns null and ToInt32 and the other Convert-based getters give 0.
    /// </summary>
    private object storedValue;

    /// <summary>
    /// Builds a parallel array with one wrapper per argument, so the result length always equals
    /// the argument count.
    /// </summary>
    internal static VariantValue[] WrapAll(params object[] values)
    {
        VariantValue[] result = new VariantValue[values.Length];
        for (int index = 0; index < values.Length; index++)
        {
            // An argument that is already a VariantValue is unwrapped one level, so it is not
            // wrapped twice; the new wrapper shares the same inner object reference.
            if (values[index] is VariantValue) result[index] = new VariantValue(((VariantValue)values[index]).Value());
            else result[index] = new VariantValue(values[index]);
        }
        return result;
    }

    internal VariantValue(object value)
    {
        storedValue = value;
    }

    /// <summary>
    /// Because this is a struct, calling SetValue on a copy (for example, an element read into a
    /// local) leaves the original untouched.
    /// </summary>
    internal void SetValue(object value)
    {
        storedValue = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object Value()
    {
        return storedValue;
    }

    /// <summary>
    /// Convert throws when the value is out of range (for example, ToByte of 256), not numeric
    /// text, or not convertible; it does not return null or clamp.
    /// </summary>
    public byte ToByte() { return System.Convert.ToByte(storedValue); }

    public short ToInt16() { return System.Convert.ToInt16(storedValue); }

    public ushort ToUInt16() { return System.Convert.ToUInt16(storedValue); }

    public int ToInt32() { return System.Convert.ToInt32(storedValue); }

    public uint ToUInt32() { return System.Convert.ToUInt32(storedValue); }

    public float ToSingle() { return System.Convert.ToSingle(storedValue); }

    public double ToDouble() { return System.Convert.ToDouble(storedValue); }

    public override string ToString()
    {
        // A byte[] is decoded as text through ByteArrayUtil.cva; without this, Convert.ToString
        // would return the array's type name instead of its content.
        if (storedValue is byte[]) return ByteArrayUtil.cva.GetString((byte[])storedValue);
        else return System.Convert.ToString(storedValue);
    }

    /// <summary>
    /// Reinterprets the array's memory as bytes, keeping full element width, unlike ToByteArray
    /// which narrows each element to one byte.
    /// </summary>
    public byte[] GetBytes()
    {
        Type type;
        if (storedValue == null) return null;
        type = storedValue.GetType();
        if (type.IsArray == false)
        {
            // A non-array value is accepted only as a string, encoded through ByteArrayUtil.cva;
            // numbers and other scalars yield null.
            if (storedValue is string) return ByteArrayUtil.cva.GetBytes((string)storedValue);
            return null;
        }
        // Each element occupies its full width in platform byte order, so a float[] of 3 elements
        // becomes 12 bytes.
        if (storedValue is float[]) { float[] source = (float[])storedValue; byte[] bytes = new byte[source.Length * 4]; System.Buffer.BlockCopy(source, 0, bytes, 0, bytes.Length); return bytes; }
        if (storedValue is int[]) { int[] source = (int[])storedValue; byte[] bytes = new byte[source.Length * 4]; System.Buffer.BlockCopy(source, 0, bytes, 0, bytes.Length); return bytes; }
        if (storedValue is double[]) { double[] source = (double[])storedValue; byte[] bytes = new byte[source.Length * 8]; System.Buffer.BlockCopy(source, 0, bytes, 0, bytes.Length); return bytes; }
        if (storedValue is short[]) { short[] source = (short[])storedValue; byte[] bytes = new byte[source.Length * 2]; System.Buffer.BlockCopy(source, 0, bytes, 0, bytes.Length); return bytes; }
        if (storedValue is ushort[]) { ushort[] source = (ushort[])storedValue; byte[] bytes = new byte[source.Length * 2]; System.Buffer.BlockCopy(source, 0, bytes, 0, bytes.Length); return bytes; }
        // The stored array itself is returned, so writes to the result change the wrapped value.
        if (storedValue is byte[]) { return (byte[])storedValue; }
        if (storedValue is uint[]) { uint[] source = (uint[])storedValue; byte[] bytes = new byte[source.Length * 4]; System.Buffer.BlockCopy(source, 0, bytes, 0, bytes.Length); return bytes; }
        // Arrays of other element types, such as long[] or bool[], are not handled.
        return null;
    }

    /// <summary>
    /// Produces one byte per element, unlike GetBytes; float[] and double[] are not handled here
    /// and return null.
    /// </summary>
    public byte[] ToByteArray()
    {
        Type type;
        if (storedValue == null) return null;
        type = storedValue.GetType();
        if (type.IsArray == false)
        {
            if (storedValue is string) return ByteArrayUtil.cva.GetBytes((string)storedValue);
            return null;
        }
        if (storedValue is byte[]) return (byte[])storedValue;
        // Each cast keeps only the low 8 bits in an unchecked context, so 300 becomes 44 and -1
        // becomes 255.
        if (storedValue is short[]) { short[] source = (short[])storedValue; byte[] result = new byte[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (byte)source[index]; return result; }
        if (storedValue is ushort[]) { ushort[] source = (ushort[])storedValue; byte[] result = new byte[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (byte)source[index]; return result; }
        if (storedValue is int[]) { int[] source = (int[])storedValue; byte[] result = new byte[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (byte)source[index]; return result; }
        if (storedValue is uint[]) { uint[] source = (uint[])storedValue; byte[] result = new byte[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (byte)source[index]; return result; }
        return null;
    }

    /// <summary>
    /// Numeric arrays are cast element by element, and a byte[] is read as consecutive 2-byte
    /// values.
    /// </summary>
    public short[] ToInt16Array()
    {
        Type type;
        if (storedValue == null) return null;
        type = storedValue.GetType();
        if (type.IsArray == false) return null;
        if (storedValue is short[]) return (short[])storedValue;
        // Narrowing keeps the low 16 bits, so 70000 becomes 4464.
        if (storedValue is int[]) { int[] source = (int[])storedValue; short[] result = new short[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (short)source[index]; return result; }
        // Values above 32767 wrap negative, so 65535 becomes -1.
        if (storedValue is ushort[]) { ushort[] source = (ushort[])storedValue; short[] result = new short[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (short)source[index]; return result; }
        if (storedValue is uint[]) { uint[] source = (uint[])storedValue; short[] result = new short[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (short)source[index]; return result; }
        if (storedValue is byte[])
        {
            byte[] bytes = (byte[])storedValue;
            // A byte[] whose length is odd cannot be split into whole 16-bit values, so the whole
            // conversion is refused rather than dropping the last byte.
            if (bytes.Length % 2 != 0) return null;
            int count = bytes.Length / 2;
            short[] result = new short[count];
            int offset = 0, target = 0;
            // BitConverter uses the platform's byte order; on a little-endian machine, bytes 0x34,
            // 0x12 give 0x1234, which is 4660, and six bytes give three values.
            for (int index = 0; index < count; index++) { short item = System.BitConverter.ToInt16(bytes, offset); result[target] = item; offset += 2; target++; }
            return result;
        }
        return null;
    }

    public ushort[] ToUInt16Array()
    {
        Type type;
        if (storedValue == null) return null;
        type = storedValue.GetType();
        if (type.IsArray == false) return null;
        // Negative values wrap, so -1 becomes 65535.
        if (storedValue is short[]) { short[] source = (short[])storedValue; ushort[] result = new ushort[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (ushort)source[index]; return result; }
        if (storedValue is ushort[]) { return (ushort[])storedValue; }
        if (storedValue is int[]) { int[] source = (int[])storedValue; ushort[] result = new ushort[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (ushort)source[index]; return result; }
        if (storedValue is uint[]) { uint[] source = (uint[])storedValue; ushort[] result = new ushort[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (ushort)source[index]; return result; }
        if (storedValue is byte[])
        {
            byte[] bytes = (byte[])storedValue;
            // Same rule as ToInt16Array: an odd byte count returns null.
            if (bytes.Length % 2 != 0) return null;
            int count = bytes.Length / 2;
            ushort[] result = new ushort[count];
            int offset = 0, target = 0;
            for (int index = 0; index < count; index++) { ushort item = System.BitConverter.ToUInt16(bytes, offset); result[target] = item; offset += 2; target++; }
            return result;
        }
        return null;
    }

    public int[] ToInt32Array()
    {
        Type type;
        if (storedValue == null) return null;
        type = storedValue.GetType();
        if (type.IsArray == false) return null;
        if (storedValue is int[]) return (int[])storedValue;
        if (storedValue is short[]) { short[] source = (short[])storedValue; int[] result = new int[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (int)source[index]; return result; }
        if (storedValue is ushort[]) { ushort[] source = (ushort[])storedValue; int[] result = new int[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (int)source[index]; return result; }
        // A uint above int.MaxValue wraps negative, so 4294967295 becomes -1.
        if (storedValue is uint[]) { uint[] source = (uint[])storedValue; int[] result = new int[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (int)source[index]; return result; }
        if (storedValue is byte[])
        {
            byte[] bytes = (byte[])storedValue;
            // The byte count must be a multiple of 4; for example, 8 bytes give two ints and 10
            // bytes give null.
            if (bytes.Length % 4 != 0) return null;
            int count = bytes.Length / 4;
            int[] result = new int[count];
            int offset = 0, target = 0;
            for (int index = 0; index < count; index++) { int item = System.BitConverter.ToInt32(bytes, offset); result[target] = item; offset += 4; target++; }
            return result;
        }
        return null;
    }

    public uint[] ToUInt32Array()
    {
        Type type;
        if (storedValue == null) return null;
        type = storedValue.GetType();
        if (type.IsArray == false) return null;
        if (storedValue is uint[]) return (uint[])storedValue;
        if (storedValue is short[]) { short[] source = (short[])storedValue; uint[] result = new uint[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (uint)source[index]; return result; }
        if (storedValue is ushort[]) { ushort[] source = (ushort[])storedValue; uint[] result = new uint[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (uint)source[index]; return result; }
        // A negative int wraps to a large value, so -1 becomes 4294967295.
        if (storedValue is int[]) { int[] source = (int[])storedValue; uint[] result = new uint[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (uint)source[index]; return result; }
        if (storedValue is byte[])
        {
            byte[] bytes = (byte[])storedValue;
            if (bytes.Length % 4 != 0) return null;
            int count = bytes.Length / 4;
            uint[] result = new uint[count];
            int offset = 0, target = 0;
            for (int index = 0; index < count; index++) { uint item = System.BitConverter.ToUInt32(bytes, offset); result[target] = item; offset += 4; target++; }
            return result;
        }
        return null;
    }

    /// <summary>
    /// Only float[], double[] and byte[] are converted; integer arrays return null here.
    /// </summary>
    public float[] ToSingleArray()
    {
        Type type;
        if (storedValue == null) return null;
        type = storedValue.GetType();
        if (type.IsArray == false) return null;
        if (storedValue is float[]) return (float[])storedValue;
        // Narrowing to float rounds to about seven significant digits, and magnitudes beyond float
        // range become infinity.
        if (storedValue is double[]) { double[] source = (double[])storedValue; float[] result = new float[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = (float)source[index]; return result; }
        if (storedValue is byte[])
        {
            byte[] bytes = (byte[])storedValue;
            // The byte count must be a multiple of 4, one float per 4 bytes in platform byte
            // order.
            if (bytes.Length % 4 != 0) return null;
            int offset = 0, target = 0;
            int count = bytes.Length / 4;
            float[] result = new float[count];
            for (int index = 0; index < count; index++) { float item = System.BitConverter.ToSingle(bytes, offset); result[target] = item; offset += 4; target++; }
            return result;
        }
        return null;
    }

    public double[] ToDoubleArray()
    {
        Type type;
        if (storedValue == null) return null;
        type = storedValue.GetType();
        if (type.IsArray == false) return null;
        if (storedValue is double[]) return (double[])storedValue;
        // Widening from float to double is exact, so every element keeps its value.
        if (storedValue is float[]) { float[] source = (float[])storedValue; double[] result = new double[source.Length]; for (int index = 0; index < source.Length; index++) result[index] = source[index]; return result; }
        if (storedValue is byte[])
        {
            byte[] bytes = (byte[])storedValue;
            // The byte count must be a multiple of 8; 16 bytes give two doubles, and 12 bytes give
            // null.
            if (bytes.Length % 8 != 0) return null;
            int offset = 0, target = 0;
            int count = bytes.Length / 8;
            double[] result = new double[count];
            for (int index = 0; index < count; index++) { double item = System.BitConverter.ToDouble(bytes, offset); result[target] = item; offset += 8; target++; }
            return result;
        }
        return null;
    }
}
