/// <summary>
/// Holds one boxed object and converts it on request into scalars, text and typed arrays. Scalar
/// getters go through System.Convert. The array getters follow one of three paths. The stored array
/// comes back unchanged when it already has the requested type. A byte array is reinterpreted as
/// raw memory, through BitConverter or Buffer.BlockCopy. Any other supported array is converted
/// element by element with explicit casts. Text goes through ByteCodec.TextEncoding. Each array
/// getter returns null for a null value, an unhandled type, or a byte array whose length is not a
/// multiple of the element size. Because this is a struct, calling SetValue on a copy leaves other
/// copies unchanged.
/// </summary>
internal struct ObjectValue
{
    // 构造函数
    object value;
    /// <summary>
    /// Stores the reference as given, with no conversion or validation; default(ObjectValue) holds
    /// null.
    /// </summary>
    internal ObjectValue(object value)
    {
        this.value = value;
    }

    // 静态构造方法
    internal static ObjectValue[] WrapAll(params object[] values)
    {
        // The result always has the same length and order as the input, so result[i] wraps
        // values[i].
        ObjectValue[] result = new ObjectValue[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            // An element that is already an ObjectValue is unboxed and copied rather than wrapped
            // again, so WrapAll(5, new ObjectValue("a")) yields wrappers of 5 and "a", not a
            // wrapper around a wrapper.
            if (values[i] is ObjectValue)
            {
                result[i] = (ObjectValue)values[i];
                continue;
            }

            result[i] = new ObjectValue(values[i]);
        }
        return result;
    }

    // 成员方法
    internal void SetValue(object value)
    {
        // Replaces only this instance's field; a struct copied earlier, for example from an array
        // element read into a local, keeps its old value.
        this.value = value;
    }

    // 属性
    public object GetValue()
    {
        return this.value;
    }

    // 成员方法
    public byte ToByte()
    {
        // Convert.ToByte returns 0 for null and parses strings; it throws OverflowException
        // outside 0..255, so 300 fails instead of wrapping.
        return System.Convert.ToByte(this.value);
    }

    // 成员方法
    public short ToInt16()
    {
        return System.Convert.ToInt16(this.value);
    }

    // 成员方法
    public ushort ToUInt16()
    {
        return System.Convert.ToUInt16(this.value);
    }

    // 成员方法
    public int ToInt32()
    {
        // Convert rounds fractional values to the nearest even integer, so 2.5 becomes 2 and 3.5
        // becomes 4, rather than truncating.
        return System.Convert.ToInt32(this.value);
    }

    // 成员方法
    public uint ToUInt32()
    {
        return System.Convert.ToUInt32(this.value);
    }

    // 成员方法
    public float ToSingle()
    {
        return System.Convert.ToSingle(this.value);
    }

    // 成员方法
    public double ToDouble()
    {
        return System.Convert.ToDouble(this.value);
    }

    // 重新定义Object基类成员方法
    public override string ToString()
    {
        // A byte array is decoded as text with the shared encoding, so a value holding byte[]
        // round-trips with ToByteArray on a string. Everything else goes through Convert.ToString.
        if (this.value is byte[])
            return ByteCodec.TextEncoding.GetString(this.value as byte[]);
        else
            return System.Convert.ToString(this.value);
    }

    // 成员方法
    public byte[] ToByteArray()
    {
        // Copies the raw in-memory representation of numeric arrays, so multi-byte elements come
        // out in the machine's byte order. ToByteArrayNarrowed keeps one byte per element instead.
        if (this.value == null)
        {
            return null;
        }
        else if (this.value.GetType().IsArray)
        {
            if (this.value is byte[])
            {
                // Returns the stored array itself, not a copy, so a caller's writes to it change
                // what this wrapper holds.
                return this.value as byte[];
            }
            else if (this.value is short[])
            {
                short[] nums = this.value as short[];
                // Output size is element count times element size. On a little-endian machine,
                // short[] {1, 256} becomes {1, 0, 0, 1}.
                byte[] bytes = new byte[nums.Length * 2];
                System.Buffer.BlockCopy(nums, 0, bytes, 0, bytes.Length);
                return bytes;
            }
            else if (this.value is ushort[])
            {
                ushort[] nums = this.value as ushort[];
                byte[] bytes = new byte[nums.Length * 2];
                System.Buffer.BlockCopy(nums, 0, bytes, 0, bytes.Length);
                return bytes;
            }
            else if (this.value is int[])
            {
                int[] nums = this.value as int[];
                byte[] bytes = new byte[nums.Length * 4];
                System.Buffer.BlockCopy(nums, 0, bytes, 0, bytes.Length);
                return bytes;
            }
            else if (this.value is uint[])
            {
                uint[] nums = this.value as uint[];
                byte[] bytes = new byte[nums.Length * 4];
                System.Buffer.BlockCopy(nums, 0, bytes, 0, bytes.Length);
                return bytes;
            }
            else if (this.value is float[])
            {
                float[] nums = this.value as float[];
                // Copies the IEEE 754 bit patterns, not numeric values, so 1.0f becomes the four
                // bytes of 0x3F800000.
                byte[] bytes = new byte[nums.Length * 4];
                System.Buffer.BlockCopy(nums, 0, bytes, 0, bytes.Length);
                return bytes;
            }
            else if (this.value is double[])
            {
                double[] nums = this.value as double[];
                byte[] bytes = new byte[nums.Length * 8];
                System.Buffer.BlockCopy(nums, 0, bytes, 0, bytes.Length);
                return bytes;
            }
        }
        else if (this.value is string)
        {
            // Strings are encoded with the same encoding that ToString uses to decode byte arrays.
            return ByteCodec.TextEncoding.GetBytes(this.value as string);
        }
        // Reached by arrays of unhandled element types such as long[] or bool[], and by scalars
        // other than strings.
        return null;
    }

    // 成员方法
    public byte[] ToByteArrayNarrowed()
    {
        // Produces exactly one byte per element. Unlike ToByteArray, float[] and double[] are not
        // handled here and yield null.
        if (this.value == null)
        {
            return null;
        }
        else if (this.value.GetType().IsArray)
        {
            if (this.value is byte[])
            {
                // The same stored instance is returned, not a copy.
                return this.value as byte[];
            }
            else if (this.value is short[])
            {
                short[] nums = this.value as short[];
                byte[] bytes = new byte[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    // The cast keeps only the low 8 bits in an unchecked context: 300 becomes 44
                    // and -1 becomes 255.
                    bytes[i] = (byte)nums[i];
                    i += 1;
                }
                return bytes;
            }
            else if (this.value is ushort[])
            {
                ushort[] nums = this.value as ushort[];
                byte[] bytes = new byte[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    bytes[i] = (byte)nums[i];
                    i += 1;
                }
                return bytes;
            }
            else if (this.value is int[])
            {
                int[] nums = this.value as int[];
                byte[] bytes = new byte[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    bytes[i] = (byte)nums[i];
                    i += 1;
                }
                return bytes;
            }
            else if (this.value is uint[])
            {
                uint[] nums = this.value as uint[];
                byte[] bytes = new byte[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    bytes[i] = (byte)nums[i];
                    i += 1;
                }
                return bytes;
            }
        }
        else if (this.value is string)
        {
            // Strings are encoded exactly as in ToByteArray, so both methods agree for text.
            return ByteCodec.TextEncoding.GetBytes(this.value as string);
        }
        return null;
    }

    // 成员方法
    public short[] ToInt16Array()
    {
        // Byte arrays are reinterpreted two bytes per element. Other integer arrays are cast
        // element by element. Strings and floating-point arrays are not handled and yield null.
        if (this.value == null)
        {
            return null;
        }
        else if (this.value.GetType().IsArray)
        {
            if (this.value is short[])
            {
                return this.value as short[];
            }
            else if (this.value is byte[])
            {
                // An odd byte count returns null rather than dropping the trailing byte; a 5-byte
                // array gives null, and a 4-byte array gives two shorts.
                if (((byte[])this.value).Length % 2 == 0)
                {
                    int length = ((byte[])this.value).Length / 2;
                    short[] values = new short[length];
                    int j = 0;
                    for (int i = 0; i < length; i++)
                    {
                        // BitConverter reads in machine byte order, so {0x34, 0x12} gives 0x1234
                        // on a little-endian machine.
                        short value = System.BitConverter.ToInt16((byte[])this.value, j);
                        values[i] =value;
                        // j walks the byte array in steps of the element size while i indexes the
                        // output.
                        j = j + 2;
                    }
                    return values;
                }

                return null;
            }
            else if (this.value is ushort[])
            {
                ushort[] nums = this.value as ushort[];
                short[] shorts = new short[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    // The bit pattern is kept, so 65535 becomes -1 and 32768 becomes -32768.
                    shorts[i] = (short)nums[i];
                    i += 1;
                }
                return shorts;
            }
            else if (this.value is int[])
            {
                int[] nums = this.value as int[];
                short[] shorts = new short[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    // Only the low 16 bits survive in an unchecked context: 70000 becomes 4464,
                    // which is 70000 minus 65536.
                    shorts[i] = (short)nums[i];
                    i += 1;
                }
                return shorts;
            }
            else if (this.value is uint[])
            {
                uint[] nums = this.value as uint[];
                short[] shorts = new short[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    shorts[i] = (short)nums[i];
                    i += 1;
                }
                return shorts;
            }
        }
        // Reached for strings, scalars and unhandled array types; unlike the byte conversions,
        // text is never encoded here.
        return null;
    }

    // 成员方法
    public ushort[] ToUInt16Array()
    {
        if (this.value == null)
        {
            return null;
        }
        else if (this.value.GetType().IsArray)
        {
            if (this.value is ushort[])
            {
                return this.value as ushort[];
            }
            else if (this.value is byte[])
            {
                // As in ToInt16Array, an odd byte count yields null.
                if (((byte[])this.value).Length % 2 == 0)
                {
                    int length = ((byte[])this.value).Length / 2;
                    ushort[] values = new ushort[length];
                    int j = 0;
                    for (int i = 0; i < length; i++)
                    {
                        ushort value = System.BitConverter.ToUInt16((byte[])this.value, j);
                        values[i] =value;
                        j = j + 2;
                    }
                    return values;
                }

                return null;
            }
            else if (this.value is short[])
            {
                short[] nums = this.value as short[];
                ushort[] ushorts = new ushort[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    // Negative shorts reinterpret as large values, so -1 becomes 65535.
                    ushorts[i] = (ushort)nums[i];
                    i += 1;
                }
                return ushorts;
            }
            else if (this.value is int[])
            {
                int[] nums = this.value as int[];
                ushort[] ushorts = new ushort[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    // Keeps the low 16 bits, so 65536 becomes 0 and -1 becomes 65535.
                    ushorts[i] = (ushort)nums[i];
                    i += 1;
                }
                return ushorts;
            }
            else if (this.value is uint[])
            {
                uint[] nums = this.value as uint[];
                ushort[] ushorts = new ushort[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    ushorts[i] = (ushort)nums[i];
                    i += 1;
                }
                return ushorts;
            }
        }
        return null;
    }

    // 成员方法
    public int[] ToInt32Array()
    {
        if (this.value == null)
        {
            return null;
        }
        else if (this.value.GetType().IsArray)
        {
            if (this.value is int[])
            {
                return this.value as int[];
            }
            else if (this.value is byte[])
            {
                // The byte count must be a multiple of 4; 6 bytes yield null and 8 bytes yield two
                // ints.
                if (((byte[])this.value).Length % 4 == 0)
                {
                    int length = ((byte[])this.value).Length / 4;
                    int[] values = new int[length];
                    int j = 0;
                    for (int i = 0; i < length; i++)
                    {
                        int value = System.BitConverter.ToInt32((byte[])this.value, j);
                        values[i] =value;
                        j = j + 4;
                    }
                    return values;
                }

                return null;
            }
            else if (this.value is short[])
            {
                short[] nums = this.value as short[];
                int[] ints = new int[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    // Widening from short preserves the sign, so -1 stays -1.
                    ints[i] = (int)nums[i];
                    i += 1;
                }
                return ints;
            }
            else if (this.value is ushort[])
            {
                ushort[] nums = this.value as ushort[];
                int[] ints = new int[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    // Widening from ushort zero-extends, so 65535 stays 65535.
                    ints[i] = (int)nums[i];
                    i += 1;
                }
                return ints;
            }
            else if (this.value is uint[])
            {
                uint[] nums = this.value as uint[];
                int[] ints = new int[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    // Values above int.MaxValue wrap to negative numbers in an unchecked context;
                    // 4294967295 becomes -1.
                    ints[i] = (int)nums[i];
                    i += 1;
                }
                return ints;
            }
        }
        return null;
    }

    // 成员方法
    public uint[] ToUInt32Array()
    {
        if (this.value == null)
        {
            return null;
        }
        else if (this.value.GetType().IsArray)
        {
            if (this.value is uint[])
            {
                return this.value as uint[];
            }
            else if (this.value is byte[])
            {
                // Same multiple-of-4 rule as ToInt32Array, read with BitConverter in machine byte
                // order.
                if (((byte[])this.value).Length % 4 == 0)
                {
                    int length = ((byte[])this.value).Length / 4;
                    uint[] values = new uint[length];
                    int j = 0;
                    for (int i = 0; i < length; i++)
                    {
                        uint value = System.BitConverter.ToUInt32((byte[])this.value, j);
                        values[i] =value;
                        j = j + 4;
                    }
                    return values;
                }

                return null;
            }
            else if (this.value is short[])
            {
                short[] nums = this.value as short[];
                uint[] uints = new uint[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    // The short is sign-extended before the reinterpretation, so -1 becomes
                    // 4294967295, not 65535.
                    uints[i] = (uint)nums[i];
                    i += 1;
                }
                return uints;
            }
            else if (this.value is ushort[])
            {
                ushort[] nums = this.value as ushort[];
                uint[] uints = new uint[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    uints[i] = (uint)nums[i];
                    i += 1;
                }
                return uints;
            }
            else if (this.value is int[])
            {
                int[] nums = this.value as int[];
                uint[] uints = new uint[nums.Length];
                int i = 0;
                while (i < nums.Length)
                {
                    // The bit pattern is kept, so -2 becomes 4294967294.
                    uints[i] = (uint)nums[i];
                    i += 1;
                }
                return uints;
            }
        }
        return null;
    }

    // 成员方法
    public float[] ToSingleArray()
    {
        // Only float[], double[] and byte[] are handled; integer arrays yield null rather than
        // being converted numerically.
        if (this.value == null)
        {
            return null;
        }
        else if (this.value.GetType().IsArray)
        {
            if (this.value is float[])
            {
                return this.value as float[];
            }
            else if (this.value is double[])
            {
                double[] ds = this.value as double[];
                float[] floats = new float[ds.Length];
                int i = 0;
                while (i < ds.Length)
                {
                    // Each double rounds to the nearest float, and magnitudes beyond the float
                    // range become infinity.
                    floats[i] = (float)ds[i];
                    i += 1;
                }
                return floats;
            }
            else if (this.value is byte[])
            {
                if (((byte[])this.value).Length % 4 == 0)
                {
                    int length = ((byte[])this.value).Length / 4;
                    float[] values = new float[length];
                    int j = 0;
                    for (int i = 0; i < length; i++)
                    {
                        // Bytes are read as IEEE 754 bit patterns, not as numbers, so {0, 0, 128,
                        // 63} gives 1.0f on a little-endian machine.
                        float value = System.BitConverter.ToSingle((byte[])this.value, j);
                        values[i] =value;
                        j = j + 4;
                    }
                    return values;
                }

                return null;
            }
        }
        return null;
    }

    // 成员方法
    public double[] ToDoubleArray()
    {
        // Handles the same three array types as ToSingleArray; integer arrays yield null.
        if (this.value == null)
        {
            return null;
        }
        else if (this.value.GetType().IsArray)
        {
            if (this.value is double[])
            {
                return this.value as double[];
            }
            else if (this.value is float[])
            {
                float[] fs = this.value as float[];
                double[] doubles = new double[fs.Length];
                int i = 0;
                while (i < fs.Length)
                {
                    // float to double widening is exact, so no value changes. A float written as
                    // 0.1f shows as 0.100000001490116 rather than 0.1.
                    doubles[i] = fs[i];
                    i += 1;
                }
                return doubles;
            }
            else if (this.value is byte[])
            {
                // The byte count must be a multiple of 8; each 8-byte group is read as one IEEE
                // 754 double in machine byte order.
                if (((byte[])this.value).Length % 8 == 0)
                {
                    int length = ((byte[])this.value).Length / 8;
                    double[] values = new double[length];
                    int j = 0;
                    for (int i = 0; i < length; i++)
                    {
                        double value = System.BitConverter.ToDouble((byte[])this.value, j);
                        values[i] =value;
                        j = j + 8;
                    }
                    return values;
                }

                return null;
            }
        }
        return null;
    }
}
