/*
 * Holds one loosely typed value (a scalar, a string or a primitive array, kept as object) and
 * converts it on demand into the numeric or array type a caller asks for. The scalar getters go
 * through System.Convert. The array getters switch on the runtime array type and do one of three
 * things: hand back the stored array itself, cast each element, or reinterpret a byte[] in machine
 * byte order through BitConverter or Buffer.BlockCopy. Text goes both ways through
 * TiffTagReader.AsciiEncoding. The array getters return null for a null value, for element types
 * they do not list, and for byte lengths that are not a whole number of elements, so callers must
 * check for null.
 */
using System;
using System.Text;

/// <summary>
/// As a struct, a TiffValue is copied on assignment. default(TiffValue) holds null, so its scalar
/// getters give zero and its array getters give null.
/// </summary>
internal struct TiffValue
{
    /// <summary>
    /// The stored value keeps its original runtime type, and every getter below dispatches on that
    /// type. Storing, say, a List&lt;int&gt; instead of an int[] therefore makes the array getters
    /// return null.
    /// </summary>
    private object value;
    internal TiffValue(object value)
    {
        this.value = value;
    }

    /// <summary>
    /// Builds one wrapper per argument. An argument that is already a TiffValue is unwrapped first,
    /// so the result never holds a boxed TiffValue inside another, which the type tests in the
    /// getters would not recognise. An empty argument list gives an empty array.
    /// </summary>
    internal static TiffValue[] WrapAll(params object[] values)
    {
        TiffValue[] result = new TiffValue[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] is TiffValue)
            {
                result[i] = new TiffValue(((TiffValue)values[i]).Value());
            }
            else
            {
                result[i] = new TiffValue(values[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Because the type is a struct, this changes only the variable it is called on. Calling it on
    /// a copy, such as a value returned by a List indexer or a property, leaves the stored original
    /// unchanged, while array elements are changed in place.
    /// </summary>
    internal void SetValue(object value)
    {
        this.value = value;
    }
    public object Value()
    {
        return this.value;
    }
    /// <summary>
    /// The scalar getters rely on Convert. A null value gives 0, a non-numeric string or an array
    /// throws, and an out-of-range number throws OverflowException, for example 300 through ToByte.
    /// Fractional values are rounded to the nearest integer with ties to even, so 2.5 becomes 2 and
    /// 3.5 becomes 4.
    /// </summary>
    public byte ToByte()
    {
        return Convert.ToByte(this.value);
    }
    public short ToInt16()
    {
        return Convert.ToInt16(this.value);
    }
    public ushort ToUInt16()
    {
        return Convert.ToUInt16(this.value);
    }
    public int ToInt32()
    {
        return Convert.ToInt32(this.value);
    }
    public uint ToUInt32()
    {
        return Convert.ToUInt32(this.value);
    }
    public float ToSingle()
    {
        return Convert.ToSingle(this.value);
    }
    public double ToDouble()
    {
        return Convert.ToDouble(this.value);
    }
    /// <summary>
    /// byte[] values are decoded as text with TiffTagReader.AsciiEncoding, mirroring how
    /// ToByteArray encodes strings. Any other array falls to Convert.ToString, which yields the
    /// array's type name (such as System.UInt16[]) rather than its elements.
    /// </summary>
    public override string ToString()
    {
        if(this.value is byte[])
        {
            return TiffTagReader.AsciiEncoding.GetString(this.value as byte[]);
        }
        return Convert.ToString(this.value);
    }

    /// <summary>
    /// Returns the raw in-memory bytes of a numeric array, element size times count, so a ushort[]
    /// of 3 elements gives 6 bytes. Byte order is the machine's own: on a little-endian machine,
    /// ushort 0x0102 becomes 0x02 then 0x01. Scalars and arrays of unlisted types such as sbyte[]
    /// or long[] fall through to null.
    /// </summary>
    public byte[] ToByteArray()
    {
        if ((this.value != null))
        {
            Type type = this.value.GetType();
            if (type.IsArray)
            {
                // The stored array is returned as is, not copied, so writing to the result also
                // changes the value held here.
                if (this.value is byte[])
                {
                    return this.value as byte[];
                }
                else
                    if (this.value is short[])
                {
                    short[] int2 = this.value as short[];
                    byte[] target = new byte[int2.Length * 2];
                    // Buffer.BlockCopy counts in bytes, not elements, which is why the copy length
                    // is target.Length rather than the element count.
                    Buffer.BlockCopy(int2, 0, target, 0, target.Length);
                    return target;
                }
                else
                    if (this.value is ushort[])
                {
                    ushort[] Uint16 = this.value as ushort[];
                    byte[] target = new byte[Uint16.Length * 2];
                    Buffer.BlockCopy(Uint16, 0, target, 0, target.Length);
                    return target;
                }
                else
                    if (this.value is int[])
                {
                    int[] int4 = this.value as int[];
                    byte[] target = new byte[int4.Length * 4];
                    Buffer.BlockCopy(int4, 0, target, 0, target.Length);
                    return target;
                }
                else
                    if (this.value is uint[])
                {
                    uint[] uinte = this.value as uint[];
                    byte[] target = new byte[uinte.Length * 4];
                    Buffer.BlockCopy(uinte, 0, target, 0, target.Length);
                    return target;
                }
                else
                    if (this.value is float[])
                {
                    float[] single = this.value as float[];
                    byte[] target = new byte[single.Length * 4];
                    Buffer.BlockCopy(single, 0, target, 0, target.Length);
                    return target;
                }
                else
                    if (this.value is double[])
                {
                    double[] doub = this.value as double[];
                    byte[] target = new byte[doub.Length * 8];
                    Buffer.BlockCopy(doub, 0, target, 0, target.Length);
                    return target;
                }
            }
            else
                if (this.value is string)
            {
                // Strings become encoded text rather than raw bytes, the inverse of ToString for
                // byte[] values.
                return TiffTagReader.AsciiEncoding.GetBytes(this.value as string);
            }
        }

        // Reached for null, for non-string scalars and for array types not listed above.
        return null;
    }
    /// <summary>
    /// Unlike ToByteArray, this keeps one byte per element by casting each to byte. In the default
    /// unchecked context that keeps only the low 8 bits: 300 becomes 44 and -1 becomes 255. float[]
    /// and double[] are not handled here and give null, as do scalars.
    /// </summary>
    public byte[] ToByteArrayTruncated()
    {
        if((this.value != null))
        {
            Type type = this.value.GetType();
            if (type.IsArray)
            {
                if (this.value is short[])
                {
                    short[] int2 = this.value as short[];
                    byte[] target = new byte[int2.Length];
                    for (int i = 0; i < int2.Length; i++)
                    {
                        target[i] = (byte)(int2)[i];
                    }
                    return target;
                }
                else if (this.value is ushort[])
                {
                    ushort[] uint4 = this.value as ushort[];
                    byte[] target = new byte[uint4.Length];
                    for (int i = 0; i < uint4.Length; i++)
                    {
                        target[i] = (byte)(uint4 as ushort[])[i];
                    }
                    return target;
                }
                else if (this.value is byte[])
                {
                    // byte[] passes through as the same instance, not a copy, so changes to the
                    // result reach the stored value.
                    return this.value as byte[];
                }
                else if (this.value is int[])
                {
                    int[] @int = this.value as int[];
                    byte[] target = new byte[@int.Length];
                    for (int i = 0; i < @int.Length; i++)
                    {
                        target[i] = (byte)@int[i];
                    }
                    return target;
                }
                else if (this.value is uint[])
                {
                    uint[] uint5 = this.value as uint[];
                    byte[] target = new byte[uint5.Length];
                    for (int i = 0; i < uint5.Length; i++)
                    {
                        target[i] = (byte)uint5[i];
                    }
                    return target;
                }
            }
            else if (this.value is string)
            {
                return TiffTagReader.AsciiEncoding.GetBytes(this.value as string);
            }
        }

        return null;
    }
		
		
    /// <summary>
    /// Casts to short array.
    /// </summary>
    public short[] ToInt16Array()
    {
        // Same-type arrays come back as the stored instance. A byte[] is reassembled two bytes per
        // element. Other integer arrays are cast element by element, keeping the low 16 bits, so
        // ushort 65535 becomes -1 and int 70000 becomes 4464. float[], double[], strings and
        // scalars give null.
        if ((this.value != null))
        {
            Type type = this.value.GetType();
            if (type.IsArray)
            {
                if (this.value is short[])
                {
                    return this.value as short[];
                }
                else if (this.value is byte[])
                {
                    byte[] raw = this.value as byte[];
                    // An odd byte count cannot form whole 16-bit values, so the whole conversion
                    // returns null rather than dropping the last byte. An empty byte[] passes this
                    // check and gives an empty array.
                    if (raw.Length % 2 != 0)
                    {
                        return null;
                    }
                    var length = raw.Length / 2;
                    var result = new short[length];
                    var source = 0;
                    var destination = 0;
                    while (destination < length)
                    {
                        // BitConverter reads in the machine's byte order, so on a little-endian
                        // machine the bytes 0x01, 0x00 give 1. Data stored in the opposite order
                        // comes out byte-swapped.
                        var chunk = BitConverter.ToInt16(raw, source);
                        result[destination] = chunk;

                        source += 2;
                        destination += 1;
                    }
                    return result;
                }
                else if (this.value is ushort[])
                {
                    ushort[] offset = this.value as ushort[];
                    short[] @short = new short[offset.Length];
                    for (int i = 0; i < offset.Length; i++)
                    {
                        @short[i] = (short)(offset as ushort[])[i];
                    }
                    return @short;
                }
                else if (this.value is int[])
                {
                    int[] @int = this.value as int[];
                    short[] @short = new short[@int.Length];
                    for (int i = 0; i < @int.Length; i++)
                    {
                        @short[i] = (short)@int[i];
                    }
                    return @short;
                }
                else if (this.value is uint[])
                {
                    uint[] uint1 = this.value as uint[];
                    short[] @short = new short[uint1.Length];
                    for (int i = 0; i < uint1.Length; i++)
                    {
                        @short[i] = (short)uint1[i];
                    }
                    return @short;
                }
                else return null;
            }
        }
        return null;
    }
    /// <summary>
    /// Casts to unsigned short array.
    /// </summary>
    public ushort[] ToUInt16Array()
    {
        // Mirrors ToInt16Array with unsigned results: short -1 becomes 65535, int 70000 becomes
        // 4464, and uint values above 65535 likewise keep only their low 16 bits. A ushort[] comes
        // back as the stored instance.
        if ((this.value != null))
        {
            Type type = this.value.GetType();
            if (type.IsArray)
            {
                if (this.value is short[])
                {
                    short[] offset = this.value as short[];
                    ushort[] uint161 = new ushort[offset.Length];
                    for (int i = 0; i < offset.Length; i++)
                    {
                        uint161[i] = (ushort)(offset as short[])[i];
                    }
                    return uint161;
                }
                else if (this.value is ushort[])
                {
                    return this.value as ushort[];
                }
                else if (this.value is byte[])
                {
                    byte[] raw = this.value as byte[];
                    // Same even-length rule as in ToInt16Array: an odd count returns null for the
                    // whole value.
                    if (raw.Length % 2 != 0)
                    {
                        return null;
                    }
                    var length = raw.Length / 2;
                    var result = new ushort[length];
                    var source = 0;
                    var destination = 0;
                    while (destination < length)
                    {
                        var chunk = BitConverter.ToUInt16(raw, source);
                        result[destination] = chunk;

                        source += 2;
                        destination += 1;
                    }
                    return result;

                }
                else if (this.value is int[])
                {
                    int[] @int = this.value as int[];
                    ushort[] uint161 = new ushort[@int.Length];
                    for (int i = 0; i < @int.Length; i++)
                    {
                        uint161[i] = (ushort)@int[i];
                    }
                    return uint161;
                }
                else if (this.value is uint[])
                {
                    uint[] uint1 = this.value as uint[];
                    ushort[] uint161 = new ushort[uint1.Length];
                    for (int i = 0; i < uint1.Length; i++)
                    {
                        uint161[i] = (ushort)uint1[i];
                    }
                    return uint161;
                }
                
                else return null;
            }
        }
        return null;
    }

    
    /// <summary>
    /// Casts to int array.
    /// </summary>
    public int[] ToInt32Array()
    {
        // short[] and ushort[] widen exactly, so no value changes. uint[] is cast, so values above
        // int.MaxValue wrap negative: 4294967295 becomes -1. A byte[] is read four bytes per
        // element in machine order and must have a length divisible by 4, so 6 bytes give null.
        if ((this.value != null))
        {
            Type type = this.value.GetType();
            if (type.IsArray)
            {
                if (this.value is short[])
                {
                    short[] offset = this.value as short[];
                    int[] int1 = new int[offset.Length];
                    for (int i = 0; i < offset.Length; i++)
                    {
                        int1[i] = offset[i];
                    }
                    return int1;
                }
                else if (this.value is ushort[])
                {
                    ushort[] Uint16 = this.value as ushort[];
                    int[] int1 = new int[Uint16.Length];
                    for (int i = 0; i < Uint16.Length; i++)
                    {
                        int1[i] = Uint16[i];
                    }
                    return int1;
                }
                else if (this.value is int[])
                {
                    return this.value as int[];
                }
                else if (this.value is byte[])
                {
                    byte[] raw = this.value as byte[];
                    // Any remainder of one to three bytes rejects the whole array rather than
                    // truncating it.
                    if (raw.Length % 4 != 0)
                    {
                        return null;
                    }
                    var length = raw.Length / 4;
                    var result = new int[length];
                    var source = 0;
                    var destination = 0;
                    while (destination < length)
                    {
                        var chunk = BitConverter.ToInt32(raw, source);
                        result[destination] = chunk;

                        source += 4;
                        destination += 1;
                    }
                    return result;

                }
                else if (this.value is uint[])
                {
                    uint[] uint1 = this.value as uint[];
                    int[] int1 = new int[uint1.Length];
                    for (int i = 0; i < uint1.Length; i++)
                    {
                        int1[i] = (int)uint1[i];
                    }
                    return int1;
                }
                
                else return null;
            }
        }
        return null;
    }
		
    /// <summary>
    /// Casts to unsigned int array.
    /// </summary>
    public uint[] ToUInt32Array()
    {
        // short[] and int[] are cast, so negative values wrap. short -1 is sign-extended and
        // becomes 4294967295, and int -2 becomes 4294967294. ushort[] widens exactly, and a byte[]
        // again needs a length that is a multiple of 4.
        if ((this.value != null))
        {
            Type type = this.value.GetType();
            if (type.IsArray)
            {
                if (this.value is short[])
                {
                    short[] offset = this.value as short[];
                    uint[] uint1 = new uint[offset.Length];
                    for (int i = 0; i < offset.Length; i++)
                    {
                        uint1[i] = (uint)offset[i];
                    }
                    return uint1;
                }
                else if (this.value is ushort[])
                {
                    ushort[] Uint16 = this.value as ushort[];
                    uint[] uint1 = new uint[Uint16.Length];
                    for (int i = 0; i < Uint16.Length; i++)
                    {
                        uint1[i] = (uint)Uint16[i];
                    }
                    return uint1;
                }
                else if (this.value is uint[])
                {
                    return this.value as uint[];
                }
                else if (this.value is byte[])
                {
                    byte[] raw = this.value as byte[];
                    if (raw.Length % 4 != 0)
                    {
                        return null;
                    }
                    var length = raw.Length / 4;
                    var result = new uint[length];
                    var source = 0;
                    var destination = 0;
                    while (destination < length)
                    {
                        var chunk = BitConverter.ToUInt32(raw, source);
                        result[destination] = chunk;

                        source += 4;
                        destination += 1;
                    }
                    return result;

                }
                else if (this.value is int[])
                {
                    int[] @int = this.value as int[];
                    uint[] uint1 = new uint[@int.Length];
                    for (int i = 0; i < @int.Length; i++)
                    {
                        uint1[i] = (uint)@int[i];
                    }
                    return uint1;
                }
                else return null;
            }
        }
        return null;
    }
		
    /// <summary>
    /// Casts to float array.
    /// </summary>
    public float[] ToSingleArray()
    {
        // Only floating-point sources and raw bytes are accepted; integer arrays of any width give
        // null here rather than being converted. A float[] comes back as the stored instance.
        if ((this.value != null))
        {
            Type type = this.value.GetType();
            if (type.IsArray)
            {
                if (this.value is float[])
                {
                    return this.value as float[];
                }
                else if(this.value is double[])
                {
                    double[] padding = this.value as double[];
                    float[] single = new float[padding.Length];
                    for (int i = 0; i < padding.Length; i++)
                    {
                        // Narrowing rounds each double to the nearest float, so a value such as
                        // 0.1 loses precision, and magnitudes beyond float range become infinity.
                        single[i] = (float)padding[i];
                    }
                    return single;
                }
                else if (this.value is byte[])
                {
                    // A byte[] is read four bytes per float in machine order; a length not
                    // divisible by 4 gives null.
                    byte[] raw = this.value as byte[];
                    if (raw.Length % 4 != 0)
                    {
                        return null;
                    }
                    var length = raw.Length / 4;
                    var result = new float[length];
                    var source = 0;
                    var destination = 0;
                    while (destination < length)
                    {
                        var chunk = BitConverter.ToSingle(raw, source);
                        result[destination] = chunk;

                        source += 4;
                        destination += 1;
                    }
                    return result;

                }
                else return null;
            }
        }
        return null;
    }
		
    /// <summary>
    /// Casts to double array.
    /// </summary>
    public double[] ToDoubleArray()
    {
        // float[] widens to double without loss, and a double[] comes back as the stored instance.
        // A byte[] is read eight bytes per element and needs a length divisible by 8, so 12 bytes
        // give null. Integer arrays, strings and scalars give null.
        if ((this.value != null))
        {
            Type type = this.value.GetType();
            if (type.IsArray)
            {
                if (this.value is double[])
                {
                    return this.value as double[];
                }
                else if (this.value is float[])
                {
                    float[] single = this.value as float[];
                    double[] dbl = new double[single.Length];
                    for (int i = 0; i < single.Length; i++)
                    {
                        dbl[i] = single[i];
                    }
                    return dbl;
                }
                else if (this.value is byte[])
                {
                    byte[] raw = this.value as byte[];
                    if (raw.Length % 8 != 0)
                    {
                        return null;
                    }
                    var length = raw.Length / 8;
                    var result = new double[length];
                    var source = 0;
                    var destination = 0;
                    while (destination < length)
                    {
                        var chunk = BitConverter.ToDouble(raw, source);
                        result[destination] = chunk;

                        source += 8;
                        destination += 1;
                    }
                    return result;

                }
                else return null;
            }
        }
        // Reached for null values and for anything that is not an array, including strings, which
        // only ToByteArray and ToByteArrayTruncated encode.
        return null;
    }
}
