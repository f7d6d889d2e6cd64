/*
 * Wraps one object of any type in a struct and converts it on request into scalars, text, byte
 * arrays and typed numeric arrays. The scalar getters pass the value to Convert, so they throw
 * whenever Convert does. The array getters test the runtime array type and return null for null or
 * unhandled input instead of throwing. Between bytes and typed arrays there are two paths:
 * ToRawBytes and the To...Array methods reinterpret memory in machine byte order, so they undo
 * each other, while ToTruncatedBytes keeps only the low byte of each element. Strings and byte
 * arrays go through PdfByteHelper.TextEncoding in both directions.
 */
using System;
using System.Text;

//
// 摘要:
//     Provides a variant data type.
internal struct Variant
{
    //
    // 字段:
    //     Stored value.
    private object value;

    //
    // 摘要:
    //     Initializes a new instance of the Variant structure.
    //
    // 参数:
    //   value:
    //     Value.
    internal Variant(object value)
    {
        // Stores the reference as given, so later changes to an array passed in are visible
        // through this Variant and through every array getter that returns that same reference.
        this.value = value;
    }

    //
    // 摘要:
    //     Converts objects to variants.
    //
    // 参数:
    //   items:
    //     Instance of objects.
    //
    // 返回结果:
    //     Returns array of variants.
    internal static Variant[] WrapAll(params object[] items)
    {
        // An explicit null argument for the params array throws here on Length; a call with no
        // arguments yields an empty array.
        Variant[] result = new Variant[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            // A boxed Variant is unwrapped so the new element holds the inner value, not a Variant
            // inside a Variant. Without this, the Convert calls in ToInt32 and the other scalar
            // getters would receive a Variant, which is not IConvertible, and throw. Only one
            // level is unwrapped.
            if (items[i] is Variant)
            {
                ref Variant slot = ref result[i];
                slot = new Variant(((Variant)items[i]).GetValue());
            }
            else
            {
                result[i] = new Variant(items[i]);
            }
        }

        return result;
    }

    //
    // 摘要:
    //     Assign an object.
    //
    // 参数:
    //   value:
    //     Value.
    internal void SetValue(object value)
    {
        // Variant is a struct, so this changes only the instance it is called on; calling it on a
        // copy leaves the original's value unchanged.
        this.value = value;
    }

    //
    // 摘要:
    //     Gets stored value.
    public object GetValue()
    {
        return value;
    }

    //
    // 摘要:
    //     Converts the value to byte.
    //
    // 返回结果:
    //     Returns a byte result.
    public byte ToByte()
    {
        // Convert checks the range, so a stored int 300 throws OverflowException here rather than
        // becoming 44 as it would in ToTruncatedBytes; a string value is parsed, and a null value
        // yields 0.
        return Convert.ToByte(value);
    }

    //
    // 摘要:
    //     Converts the value to short.
    //
    // 返回结果:
    //     Returns a short result.
    public short ToInt16()
    {
        return Convert.ToInt16(value);
    }

    //
    // 摘要:
    //     Converts the value to ushort.
    //
    // 返回结果:
    //     Returns a ushort result.
    public ushort ToUInt16()
    {
        return Convert.ToUInt16(value);
    }

    //
    // 摘要:
    //     Converts the value to int.
    //
    // 返回结果:
    //     Returns an int result.
    public int ToInt32()
    {
        // ToByte's Convert rules apply here and to the other scalar getters: out-of-range numbers
        // throw, strings are parsed, and a value that is not IConvertible, such as an array,
        // throws InvalidCastException.
        return Convert.ToInt32(value);
    }

    //
    // 摘要:
    //     Converts the value to uint.
    //
    // 返回结果:
    //     Returns an uint result.
    public uint ToUInt32()
    {
        return Convert.ToUInt32(value);
    }

    //
    // 摘要:
    //     Converts the value to float.
    //
    // 返回结果:
    //     Returns a float result.
    public float ToSingle()
    {
        return Convert.ToSingle(value);
    }

    //
    // 摘要:
    //     Converts the value to double.
    //
    // 返回结果:
    //     Returns a double result.
    public double ToDouble()
    {
        return Convert.ToDouble(value);
    }

    //
    // 摘要:
    //     Returns a string that represents the current object.
    //
    // 返回结果:
    //     A string that represents the current object.
    public override string ToString()
    {
        // Byte arrays are decoded with the same PdfByteHelper.TextEncoding that ToRawBytes and
        // ToTruncatedBytes use to encode strings, so both directions use one encoding. Any other
        // array reaches Convert.ToString, which yields the array's type name instead of its
        // contents.
        if (value is byte[])
        {
            return PdfByteHelper.TextEncoding.GetString(value as byte[]);
        }

        return Convert.ToString(value);
    }

    //
    // 摘要:
    //     Gets byte array.
    //
    // 返回结果:
    //     Returns value represented as a byte array.
    public byte[] ToRawBytes()
    {
        // Null and unhandled types both return null, so a caller cannot tell them apart from the
        // result alone.
        if (value == null)
        {
            return null;
        }

        // The array branch below matches on the runtime element type; a string is the only
        // non-array value that produces bytes.
        Type type = value.GetType();
        if (type.IsArray)
        {
            if (value is byte[])
            {
                // The stored byte array itself is returned, not a copy, so writing to the result
                // also changes the stored value.
                return value as byte[];
            }

            if (value is short[])
            {
                short[] shorts = value as short[];
                // Length is the element count times the element size, so short[] {1, 2} gives 4
                // bytes. BlockCopy lays them out in machine byte order, which is the order
                // ToShortArray reads back with BitConverter.
                byte[] shortBytes = new byte[shorts.Length * 2];
                Buffer.BlockCopy(shorts, 0, shortBytes, 0, shortBytes.Length);
                return shortBytes;
            }

            if (value is ushort[])
            {
                ushort[] ushorts = value as ushort[];
                byte[] ushortBytes = new byte[ushorts.Length * 2];
                Buffer.BlockCopy(ushorts, 0, ushortBytes, 0, ushortBytes.Length);
                return ushortBytes;
            }

            if (value is int[])
            {
                int[] ints = value as int[];
                byte[] intBytes = new byte[ints.Length * 4];
                Buffer.BlockCopy(ints, 0, intBytes, 0, intBytes.Length);
                return intBytes;
            }

            if (value is uint[])
            {
                uint[] uints = value as uint[];
                byte[] uintBytes = new byte[uints.Length * 4];
                Buffer.BlockCopy(uints, 0, uintBytes, 0, uintBytes.Length);
                return uintBytes;
            }

            // Floating-point arrays keep their exact bit patterns, 8 bytes per double and 4 per
            // float; ToTruncatedBytes has no branch for these types.
            if (value is double[])
            {
                double[] doubles = value as double[];
                byte[] doubleBytes = new byte[doubles.Length * 8];
                Buffer.BlockCopy(doubles, 0, doubleBytes, 0, doubleBytes.Length);
                return doubleBytes;
            }

            if (value is float[])
            {
                float[] floats = value as float[];
                byte[] floatBytes = new byte[floats.Length * 4];
                Buffer.BlockCopy(floats, 0, floatBytes, 0, floatBytes.Length);
                return floatBytes;
            }

            // Other array types, such as long[] or object[], have no raw form here.
            return null;
        }

        if (value is string)
        {
            // Strings are encoded rather than reinterpreted, so the byte count comes from
            // PdfByteHelper.TextEncoding and not from the string length.
            return PdfByteHelper.TextEncoding.GetBytes(value as string);
        }

        // Single numbers such as a lone int also land here and yield null; the scalar getters
        // handle those.
        return null;
    }

    //
    // 摘要:
    //     Get value as a byte array.
    //
    // 返回结果:
    //     Returns value represented as a byte array.
    public byte[] ToTruncatedBytes()
    {
        // Produces one byte per element instead of the element's full width, so the result has as
        // many bytes as the input has elements.
        if (value != null)
        {
            Type type = value.GetType();
            if (type.IsArray)
            {
                if (value is byte[])
                {
                    // The stored byte array is returned as the same reference, as in ToRawBytes.
                    return value as byte[];
                }

                if (value is short[])
                {
                    short[] shorts = value as short[];
                    byte[] result = new byte[shorts.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        // The cast keeps only the low 8 bits in the default unchecked context:
                        // short -1 becomes 255, and 300 becomes 44, with no exception.
                        result[i] = (byte)shorts[i];
                    }

                    return result;
                }

                if (value is ushort[])
                {
                    ushort[] ushorts = value as ushort[];
                    byte[] result = new byte[ushorts.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = (byte)ushorts[i];
                    }

                    return result;
                }

                if (value is int[])
                {
                    int[] ints = value as int[];
                    byte[] result = new byte[ints.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        // The upper 24 bits are dropped, so int 256 becomes 0 and 511 becomes 255.
                        result[i] = (byte)ints[i];
                    }

                    return result;
                }

                if (value is uint[])
                {
                    uint[] uints = value as uint[];
                    byte[] result = new byte[uints.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = (byte)uints[i];
                    }

                    return result;
                }

                // float[] and double[] arrive here and return null, even though ToRawBytes gives
                // bytes for them.
                return null;
            }

            if (value is string)
            {
                // This encodes the string the same way ToRawBytes does, so both methods give the
                // same bytes for a string.
                return PdfByteHelper.TextEncoding.GetBytes(value as string);
            }
        }

        return null;
    }

    //
    // 摘要:
    //     Gets a short array.
    //
    // 返回结果:
    //     Returns value represented as an short array.
    public short[] ToShortArray()
    {
        if (value != null)
        {
            Type type = value.GetType();
            if (type.IsArray)
            {
                // Byte arrays are checked first and read in pairs, the reverse of ToRawBytes. On a
                // little-endian machine, bytes {1, 0, 2, 0} give the shorts 1 and 2.
                byte[] bytes = value as byte[];
                if (bytes != null)
                {
                    // An odd length cannot be split into whole shorts, so 5 bytes return null
                    // rather than a partial array. An empty byte array gives an empty result.
                    if (bytes.Length % 2 == 0)
                    {
                        int count = bytes.Length / 2;
                        short[] result = new short[count];
                        int offset = 0;
                        int index = 0;
                        while (index < count)
                        {
                            // offset moves by 2 while index moves by 1, so element k is read from
                            // bytes 2k and 2k+1.
                            result[index] = BitConverter.ToInt16(bytes, offset);
                            offset += 2;
                            index++;
                        }

                        return result;
                    }

                    return null;
                }

                if (value is short[])
                {
                    // The stored short array is returned itself, not copied.
                    return value as short[];
                }

                ushort[] ushorts = value as ushort[];
                if (ushorts != null)
                {
                    short[] result = new short[ushorts.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = (short)ushorts[i];
                    }

                    return result;
                }

                int[] ints = value as int[];
                if (ints != null)
                {
                    short[] result = new short[ints.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        // Only the low 16 bits of each int are kept, so 70000 becomes 4464 and
                        // 65536 becomes 0.
                        result[i] = (short)ints[i];
                    }

                    return result;
                }

                uint[] uints = value as uint[];
                if (uints != null)
                {
                    short[] result = new short[uints.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = (short)uints[i];
                    }

                    return result;
                }
            }
        }

        // Non-array values, including a single short or a string, return null. Arrays not matched
        // above, such as float[], also return null.
        return null;
    }

    //
    // 摘要:
    //     Gets an unsigned short array.
    //
    // 返回结果:
    //     Returns value represented as an unsigned short array.
    public ushort[] ToUShortArray()
    {
        if (value != null)
        {
            Type type = value.GetType();
            if (type.IsArray)
            {
                byte[] bytes = value as byte[];
                if (bytes != null)
                {
                    // Uses the same pairing as ToShortArray, but each pair is read as unsigned, so
                    // bytes {255, 255} give 65535 instead of -1.
                    if (bytes.Length % 2 == 0)
                    {
                        int count = bytes.Length / 2;
                        ushort[] result = new ushort[count];
                        int offset = 0;
                        int index = 0;
                        while (index < count)
                        {
                            result[index] = BitConverter.ToUInt16(bytes, offset);
                            offset += 2;
                            index++;
                        }

                        return result;
                    }

                    return null;
                }

                if (value is ushort[])
                {
                    // Returns the stored array itself, as the other same-type branches do.
                    return value as ushort[];
                }

                short[] shorts = value as short[];
                if (shorts != null)
                {
                    ushort[] result = new ushort[shorts.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = (ushort)shorts[i];
                    }

                    return result;
                }

                int[] ints = value as int[];
                if (ints != null)
                {
                    ushort[] result = new ushort[ints.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        // Only the low 16 bits are kept, so int -1 becomes 65535 and 70000 becomes
                        // 4464.
                        result[i] = (ushort)ints[i];
                    }

                    return result;
                }

                uint[] uints = value as uint[];
                if (uints != null)
                {
                    ushort[] result = new ushort[uints.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = (ushort)uints[i];
                    }

                    return result;
                }
            }
        }

        return null;
    }

    //
    // 摘要:
    //     Gets an integer array.
    //
    // 返回结果:
    //     Returns a value represented as an integer array.
    public int[] ToIntArray()
    {
        if (value != null)
        {
            Type type = value.GetType();
            if (type.IsArray)
            {
                byte[] bytes = value as byte[];
                if (bytes != null)
                {
                    // Four bytes make one int; a 6-byte array returns null rather than one int
                    // with two bytes left over.
                    if (bytes.Length % 4 == 0)
                    {
                        int count = bytes.Length / 4;
                        int[] result = new int[count];
                        int offset = 0;
                        int index = 0;
                        while (index < count)
                        {
                            // Element k comes from bytes 4k to 4k+3 in machine byte order, which
                            // is the layout ToRawBytes writes for an int[].
                            result[index] = BitConverter.ToInt32(bytes, offset);
                            offset += 4;
                            index++;
                        }

                        return result;
                    }

                    return null;
                }

                if (value is int[])
                {
                    return value as int[];
                }

                short[] shorts = value as short[];
                if (shorts != null)
                {
                    int[] result = new int[shorts.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = shorts[i];
                    }

                    return result;
                }

                ushort[] ushorts = value as ushort[];
                if (ushorts != null)
                {
                    int[] result = new int[ushorts.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = ushorts[i];
                    }

                    return result;
                }

                uint[] uints = value as uint[];
                if (uints != null)
                {
                    int[] result = new int[uints.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = (int)uints[i];
                    }

                    return result;
                }
            }
        }

        return null;
    }

    //
    // 摘要:
    //     Gets an unsigned integer array.
    //
    // 返回结果:
    //     Returns value represented as an unsigned integer array.
    public uint[] ToUIntArray()
    {
        if (value != null)
        {
            Type type = value.GetType();
            if (type.IsArray)
            {
                byte[] bytes = value as byte[];
                if (bytes != null)
                {
                    // Uses the same 4-byte grouping as ToIntArray, but each group is read
                    // unsigned, so bytes {255, 255, 255, 255} give 4294967295 instead of -1.
                    if (bytes.Length % 4 == 0)
                    {
                        int count = bytes.Length / 4;
                        uint[] result = new uint[count];
                        int offset = 0;
                        int index = 0;
                        while (index < count)
                        {
                            result[index] = BitConverter.ToUInt32(bytes, offset);
                            offset += 4;
                            index++;
                        }

                        return result;
                    }

                    return null;
                }

                if (value is uint[])
                {
                    return value as uint[];
                }

                int[] ints = value as int[];
                if (ints != null)
                {
                    uint[] result = new uint[ints.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        // The cast keeps the bit pattern: int -1 becomes 4294967295, and
                        // non-negative ints are unchanged.
                        result[i] = (uint)ints[i];
                    }

                    return result;
                }

                short[] shorts = value as short[];
                if (shorts != null)
                {
                    uint[] result = new uint[shorts.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = (uint)shorts[i];
                    }

                    return result;
                }

                ushort[] ushorts = value as ushort[];
                if (ushorts != null)
                {
                    uint[] result = new uint[ushorts.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = ushorts[i];
                    }

                    return result;
                }
            }
        }

        return null;
    }

    //
    // 摘要:
    //     Gets a single float array.
    //
    // 返回结果:
    //     Returns value represented as a single float array.
    public float[] ToSingleArray()
    {
        if (value != null)
        {
            Type type = value.GetType();
            if (type.IsArray)
            {
                byte[] bytes = value as byte[];
                if (bytes != null)
                {
                    // Four bytes make one float, read with BitConverter in machine byte order. A
                    // float[] turned into bytes by ToRawBytes therefore comes back with the same
                    // values.
                    if (bytes.Length % 4 == 0)
                    {
                        int count = bytes.Length / 4;
                        float[] result = new float[count];
                        int offset = 0;
                        int index = 0;
                        while (index < count)
                        {
                            result[index] = BitConverter.ToSingle(bytes, offset);
                            offset += 4;
                            index++;
                        }

                        return result;
                    }

                    return null;
                }

                if (value is float[])
                {
                    return value as float[];
                }

                if (value is double[])
                {
                    double[] doubles = value as double[];
                    float[] result = new float[doubles.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        // Narrowing rounds to the nearest float, so digits past about seven
                        // significant ones are lost. A double beyond float range becomes infinity
                        // instead of throwing.
                        result[i] = (float)doubles[i];
                    }

                    return result;
                }
            }
        }

        // Integer arrays are not converted to floats and return null, as do non-array values.
        return null;
    }

    //
    // 摘要:
    //     Gets a double array.
    //
    // 返回结果:
    //     Returns value represented as a double array.
    public double[] ToDoubleArray()
    {
        if (value != null)
        {
            Type type = value.GetType();
            if (type.IsArray)
            {
                byte[] bytes = value as byte[];
                if (bytes != null)
                {
                    // Eight bytes make one double, so a 12-byte array returns null.
                    if (bytes.Length % 8 == 0)
                    {
                        int count = bytes.Length / 8;
                        double[] result = new double[count];
                        int offset = 0;
                        int index = 0;
                        while (index < count)
                        {
                            result[index] = BitConverter.ToDouble(bytes, offset);
                            offset += 8;
                            index++;
                        }

                        return result;
                    }

                    return null;
                }

                if (value is double[])
                {
                    return value as double[];
                }

                if (value is float[])
                {
                    float[] floats = value as float[];
                    double[] result = new double[floats.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        // float to double is exact, so no value changes; 0.1f still reads as about
                        // 0.100000001490116, because the float was already inexact.
                        result[i] = floats[i];
                    }

                    return result;
                }
            }
        }

        // Non-array values and integer arrays also return null here.
        return null;
    }
}
