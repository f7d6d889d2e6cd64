/*
 * Wraps any object and converts it on request into a scalar number, text, or a typed numeric
 * array. Scalar conversions go through System.Convert. Text and byte arrays are converted with
 * BinaryHelpers.TextEncoding. Array conversions either reinterpret raw bytes in host byte order
 * through Buffer.BlockCopy or BitConverter, or convert element by element with explicit casts.
 * Each array method returns the stored array reference unchanged when it already has the requested
 * type, and returns null for null, non-array or unsupported inputs rather than throwing.
 */
using System;

internal struct BoxedValue
{
    /// <summary>
    /// The wrapped payload, which may be null or of any type; every conversion below reads it
    /// directly and none of them caches a result.
    /// </summary>
    private object value;

    internal BoxedValue(object value)
    {
        this.value = value;
    }

    /// <summary>
    /// The values array itself must be non-null because its Length is read at once. A value that is
    /// already a boxed BoxedValue is unwrapped one level, so the result holds its inner object
    /// rather than a wrapper inside a wrapper; every other element, null included, is wrapped as it
    /// stands.
    /// </summary>
    internal static BoxedValue[] WrapEach(params object[] values)
    {
        BoxedValue[] wrapped = new BoxedValue[values.Length];
        int index = 0;
        while (index < values.Length)
        {
            if (values[index] is BoxedValue)
            {
                BoxedValue boxed = (BoxedValue)values[index];
                wrapped[index] = new BoxedValue(boxed.Value());
            }
            else
            {
                wrapped[index] = new BoxedValue(values[index]);
            }
            index++;
        }
        return wrapped;
    }

    /// <summary>
    /// Because BoxedValue is a struct, this changes only the instance it is called on; calling it
    /// on a local copy leaves the array element or field it came from untouched.
    /// </summary>
    internal void SetValue(object value)
    {
        this.value = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object Value()
    {
        return this.value;
    }

    /// <summary>
    /// Convert.ToByte returns 0 for a null value, throws OverflowException when a number falls
    /// outside 0..255, and throws when the object cannot be converted; the other scalar conversions
    /// below behave the same way for their own ranges.
    /// </summary>
    public byte ToByte()
    {
        return System.Convert.ToByte(this.value);
    }

    public short ToInt16()
    {
        return System.Convert.ToInt16(this.value);
    }

    public ushort ToUInt16()
    {
        return System.Convert.ToUInt16(this.value);
    }

    public int ToInt32()
    {
        return System.Convert.ToInt32(this.value);
    }

    public uint ToUInt32()
    {
        return System.Convert.ToUInt32(this.value);
    }

    public float ToSingle()
    {
        return System.Convert.ToSingle(this.value);
    }

    public double ToDouble()
    {
        return System.Convert.ToDouble(this.value);
    }

    /// <summary>
    /// A byte array is decoded as text with the shared encoding, so ToString and the string branch
    /// of ToByteArray form a round trip through that encoding. Any other value, null included, goes
    /// to Convert.ToString, which returns an empty string for null.
    /// </summary>
    public override string ToString()
    {
        object obj = this.value as byte[];
        string result;
        if (obj != null)
        {
            result = BinaryHelpers.TextEncoding.GetString(this.value as byte[]);
        }
        else
        {
            result = System.Convert.ToString(this.value);
        }
        return result;
    }

    /// <summary>
    /// Converts the value to raw bytes without losing data. Numeric arrays are copied byte for byte
    /// in host memory order, and a string is encoded with the shared text encoding. Null, any other
    /// non-array object, and any array type not listed below all give null.
    /// </summary>
    public byte[] ToByteArray()
    {
        object obj = this.value;
        byte[] result;
        if (obj == null)
        {
            result = null;
            return result;
        }
        System.Type type = obj.GetType();
        if (!type.IsArray)
        {
            if (obj is string)
            {
                result = BinaryHelpers.TextEncoding.GetBytes(this.value as string);
                return result;
            }
            result = null;
            return result;
        }
        // The stored byte array is returned itself, not a copy, so a caller that writes into the
        // result also changes the wrapped value.
        if (obj is byte[])
        {
            result = (this.value as byte[]);
            return result;
        }
        if (obj is short[])
        {
            short[] source = this.value as short[];
            // Each short takes 2 bytes, so BlockCopy's count is Length * 2. For example {1, -1} on
            // a little-endian host becomes {0x01, 0x00, 0xFF, 0xFF}.
            byte[] bytes = new byte[source.Length * 2];
            System.Buffer.BlockCopy(source, 0, bytes, 0, bytes.Length);
            result = bytes;
            return result;
        }
        if (obj is ushort[])
        {
            ushort[] source = this.value as ushort[];
            byte[] bytes = new byte[source.Length * 2];
            System.Buffer.BlockCopy(source, 0, bytes, 0, bytes.Length);
            result = bytes;
            return result;
        }
        if (obj is int[])
        {
            int[] source = this.value as int[];
            // Four bytes per element for int, as for uint and float below, and eight per double
            // further down; BlockCopy counts bytes, not elements.
            byte[] bytes = new byte[source.Length * 4];
            System.Buffer.BlockCopy(source, 0, bytes, 0, bytes.Length);
            result = bytes;
            return result;
        }
        if (obj is uint[])
        {
            uint[] source = this.value as uint[];
            byte[] bytes = new byte[source.Length * 4];
            System.Buffer.BlockCopy(source, 0, bytes, 0, bytes.Length);
            result = bytes;
            return result;
        }
        if (obj is float[])
        {
            float[] source = this.value as float[];
            byte[] bytes = new byte[source.Length * 4];
            System.Buffer.BlockCopy(source, 0, bytes, 0, bytes.Length);
            result = bytes;
            return result;
        }
        if (obj is double[])
        {
            double[] source = this.value as double[];
            byte[] bytes = new byte[source.Length * 8];
            System.Buffer.BlockCopy(source, 0, bytes, 0, bytes.Length);
            result = bytes;
            return result;
        }
        result = null;
        return result;
    }

    /// <summary>
    /// Unlike ToByteArray, this keeps one output byte per input element by casting each element to
    /// byte and discarding the higher bits. Float and double arrays are not handled here and give
    /// null.
    /// </summary>
    public byte[] ToByteArrayLossy()
    {
        object obj = this.value;
        byte[] result;
        if (obj == null)
        {
            result = null;
            return result;
        }
        System.Type type = obj.GetType();
        if (!type.IsArray)
        {
            if (obj is string)
            {
                result = BinaryHelpers.TextEncoding.GetBytes(this.value as string);
                return result;
            }
            result = null;
            return result;
        }
        if (obj is byte[])
        {
            result = (this.value as byte[]);
            return result;
        }
        if (obj is short[])
        {
            short[] source = this.value as short[];
            byte[] bytes = new byte[source.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                // The cast keeps only the low 8 bits, so -1 becomes 255 and 300 becomes 44 (300 -
                // 256); the same truncation applies to the ushort, int and uint branches.
                bytes[i] = (byte)source[i];
            }
            result = bytes;
            return result;
        }
        if (obj is ushort[])
        {
            ushort[] source = this.value as ushort[];
            byte[] bytes = new byte[source.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)source[i];
            }
            result = bytes;
            return result;
        }
        if (obj is int[])
        {
            int[] source = this.value as int[];
            byte[] bytes = new byte[source.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)source[i];
            }
            result = bytes;
            return result;
        }
        if (obj is uint[])
        {
            uint[] source = this.value as uint[];
            byte[] bytes = new byte[source.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)source[i];
            }
            result = bytes;
            return result;
        }
        result = null;
        return result;
    }

    /// <summary>
    /// Returns null unless the value is an array. A byte array is read as packed 16-bit values in
    /// host byte order. The other integer arrays are narrowed or reinterpreted element by element.
    /// </summary>
    public short[] ToInt16Array()
    {
        object obj = this.value;
        short[] result;
        if (obj == null || !obj.GetType().IsArray)
        {
            result = null;
            return result;
        }
        if (obj is short[])
        {
            result = (this.value as short[]);
            return result;
        }
        if (obj is byte[])
        {
            byte[] bytes = this.value as byte[];
            // A byte array whose length is not a whole number of 2-byte values is rejected as a
            // whole rather than dropping the trailing byte.
            if (bytes.Length % 2 != 0)
            {
                result = null;
                return result;
            }
            int count = bytes.Length / 2;
            short[] values = new short[count];
            int offset = 0;
            for (int i = 0; i < count; i++)
            {
                // With 4 bytes, count is 2 and offset steps 0 then 2. On a little-endian host
                // {0x01, 0x00, 0xFF, 0xFF} yields {1, -1}.
                values[i] = BitConverter.ToInt16(bytes, offset);
                offset += 2;
            }
            result = values;
            return result;
        }
        if (obj is ushort[])
        {
            ushort[] source = this.value as ushort[];
            short[] values = new short[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Values above 32767 wrap to negative numbers, so 65535 becomes -1.
                values[i] = (short)source[i];
            }
            result = values;
            return result;
        }
        if (obj is int[])
        {
            int[] source = this.value as int[];
            short[] values = new short[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Only the low 16 bits are kept, so 70000 becomes 4464 (70000 - 65536).
                values[i] = (short)source[i];
            }
            result = values;
            return result;
        }
        if (obj is uint[])
        {
            uint[] source = this.value as uint[];
            short[] values = new short[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (short)source[i];
            }
            result = values;
            return result;
        }
        result = null;
        return result;
    }

    /// <summary>
    /// Has the same shape as ToInt16Array but produces unsigned 16-bit values. A short such as -1
    /// reinterprets as 65535, and wider values keep their low 16 bits.
    /// </summary>
    public ushort[] ToUInt16Array()
    {
        object obj = this.value;
        ushort[] result;
        if (obj == null || !obj.GetType().IsArray)
        {
            result = null;
            return result;
        }
        if (obj is ushort[])
        {
            result = (this.value as ushort[]);
            return result;
        }
        if (obj is byte[])
        {
            byte[] bytes = this.value as byte[];
            // An odd byte count cannot split into 2-byte values, so the whole conversion gives
            // null.
            if (bytes.Length % 2 != 0)
            {
                result = null;
                return result;
            }
            int count = bytes.Length / 2;
            ushort[] values = new ushort[count];
            int offset = 0;
            for (int i = 0; i < count; i++)
            {
                values[i] = BitConverter.ToUInt16(bytes, offset);
                offset += 2;
            }
            result = values;
            return result;
        }
        if (obj is short[])
        {
            short[] source = this.value as short[];
            ushort[] values = new ushort[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (ushort)source[i];
            }
            result = values;
            return result;
        }
        if (obj is int[])
        {
            int[] source = this.value as int[];
            ushort[] values = new ushort[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (ushort)source[i];
            }
            result = values;
            return result;
        }
        if (obj is uint[])
        {
            uint[] source = this.value as uint[];
            ushort[] values = new ushort[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (ushort)source[i];
            }
            result = values;
            return result;
        }
        result = null;
        return result;
    }

    /// <summary>
    /// Shorts and ushorts widen exactly, with shorts sign-extended. A uint above int.MaxValue wraps
    /// to a negative number, so 4294967295 becomes -1. Byte input must be a multiple of 4 long.
    /// </summary>
    public int[] ToInt32Array()
    {
        object obj = this.value;
        int[] result;
        if (obj == null || !obj.GetType().IsArray)
        {
            result = null;
            return result;
        }
        if (obj is int[])
        {
            result = (this.value as int[]);
            return result;
        }
        if (obj is byte[])
        {
            byte[] bytes = this.value as byte[];
            // A length such as 6 leaves 2 bytes over, so null is returned instead of a partial
            // result.
            if (bytes.Length % 4 != 0)
            {
                result = null;
                return result;
            }
            int count = bytes.Length / 4;
            int[] values = new int[count];
            int offset = 0;
            for (int i = 0; i < count; i++)
            {
                values[i] = BitConverter.ToInt32(bytes, offset);
                offset += 4;
            }
            result = values;
            return result;
        }
        if (obj is short[])
        {
            short[] source = this.value as short[];
            int[] values = new int[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (int)source[i];
            }
            result = values;
            return result;
        }
        if (obj is ushort[])
        {
            ushort[] source = this.value as ushort[];
            int[] values = new int[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (int)source[i];
            }
            result = values;
            return result;
        }
        if (obj is uint[])
        {
            uint[] source = this.value as uint[];
            int[] values = new int[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (int)source[i];
            }
            result = values;
            return result;
        }
        result = null;
        return result;
    }

    /// <summary>
    /// Has the same pattern as ToInt32Array for unsigned 32-bit output. Negative sources are
    /// sign-extended before reinterpretation, so a short or int of -1 becomes 4294967295, while
    /// ushort values widen unchanged.
    /// </summary>
    public uint[] ToUInt32Array()
    {
        object obj = this.value;
        uint[] result;
        if (obj == null || !obj.GetType().IsArray)
        {
            result = null;
            return result;
        }
        if (obj is uint[])
        {
            result = (this.value as uint[]);
            return result;
        }
        if (obj is byte[])
        {
            byte[] bytes = this.value as byte[];
            if (bytes.Length % 4 != 0)
            {
                result = null;
                return result;
            }
            int count = bytes.Length / 4;
            uint[] values = new uint[count];
            int offset = 0;
            for (int i = 0; i < count; i++)
            {
                values[i] = BitConverter.ToUInt32(bytes, offset);
                offset += 4;
            }
            result = values;
            return result;
        }
        if (obj is short[])
        {
            short[] source = this.value as short[];
            uint[] values = new uint[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // A short is sign-extended to 32 bits first, so -2 becomes 4294967294 rather than
                // 65534.
                values[i] = (uint)source[i];
            }
            result = values;
            return result;
        }
        if (obj is ushort[])
        {
            ushort[] source = this.value as ushort[];
            uint[] values = new uint[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (uint)source[i];
            }
            result = values;
            return result;
        }
        if (obj is int[])
        {
            int[] source = this.value as int[];
            uint[] values = new uint[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (uint)source[i];
            }
            result = values;
            return result;
        }
        result = null;
        return result;
    }

    /// <summary>
    /// Only float, double and byte arrays are accepted here. Integer arrays of any width fall
    /// through to null, unlike the integer array conversions above.
    /// </summary>
    public float[] ToSingleArray()
    {
        object obj = this.value;
        float[] result;
        if (obj == null || !obj.GetType().IsArray)
        {
            result = null;
            return result;
        }
        if (obj is float[])
        {
            result = (this.value as float[]);
            return result;
        }
        if (obj is double[])
        {
            double[] source = this.value as double[];
            float[] values = new float[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Narrowing rounds to the nearest float, so precision beyond about 7 significant
                // digits is lost. A double outside float's range becomes positive or negative
                // infinity.
                values[i] = (float)source[i];
            }
            result = values;
            return result;
        }
        if (!(obj is byte[]))
        {
            result = null;
            return result;
        }
        byte[] bytes = this.value as byte[];
        // Each float occupies 4 bytes of the buffer, so 8 bytes give two floats and 10 bytes give
        // null.
        if (bytes.Length % 4 != 0)
        {
            result = null;
            return result;
        }
        int offset = 0;
        int count = bytes.Length / 4;
        float[] floats = new float[count];
        for (int j = 0; j < count; j++)
        {
            floats[j] = BitConverter.ToSingle(bytes, offset);
            offset += 4;
        }
        result = floats;
        return result;
    }

    /// <summary>
    /// Mirrors ToSingleArray for doubles. Float arrays widen exactly, byte arrays are read as
    /// packed 8-byte values in host order, and every other array type gives null.
    /// </summary>
    public double[] ToDoubleArray()
    {
        object obj = this.value;
        double[] result;
        if (obj == null || !obj.GetType().IsArray)
        {
            result = null;
            return result;
        }
        if (obj is double[])
        {
            result = (this.value as double[]);
            return result;
        }
        if (obj is float[])
        {
            float[] source = this.value as float[];
            double[] values = new double[source.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (double)source[i];
            }
            result = values;
            return result;
        }
        if (!(obj is byte[]))
        {
            result = null;
            return result;
        }
        byte[] bytes = this.value as byte[];
        // The byte length must be a multiple of 8; 16 bytes give two doubles and 12 give null.
        if (bytes.Length % 8 != 0)
        {
            result = null;
            return result;
        }
        int offset = 0;
        int count = bytes.Length / 8;
        double[] doubles = new double[count];
        for (int j = 0; j < count; j++)
        {
            // Offset advances by 8 per element, so element j is read from bytes j*8 through j*8+7.
            doubles[j] = BitConverter.ToDouble(bytes, offset);
            offset += 8;
        }
        result = doubles;
        return result;
    }
}
