/*
 * Datum holds one value of any type as an object and converts it on request into a number, text or
 * a typed array. The single-value accessors hand the value to Convert, so they throw when it can't
 * be converted or is out of range. The array methods check the held type in a fixed order. They
 * either reinterpret raw bytes in the host's byte order or cast element by element, and they
 * return null for any type they don't handle. Text goes both ways through BufferDecoder.amt. When
 * the held value already has the requested array type, that same array is returned, so changes a
 * caller makes to it show through the Datum.
 */
using System;
using System.Text;

/// <summary>
/// Because this is a struct, each copy has its own value field. SetValue on one copy doesn't change
/// the others, though copies still share any array they both refer to.
/// </summary>
internal struct Datum
{
    /// <summary>
    /// May be null. The Convert-based accessors then give zero, ToString gives an empty string, and
    /// every array method returns null.
    /// </summary>
    private object value;
    internal static Datum[] WrapAll(params object[] A_0)
    {
        int len = A_0.Length;
        var d = new Datum[len];
        for (int i = 0; i < len; ++i)
        {
            // A Datum among the arguments arrives boxed. Unboxing it here keeps it as it is
            // instead of wrapping one Datum inside another. A null element isn't a Datum, so it
            // becomes a Datum holding null.
            if(A_0[i] is Datum)
                d[i] = (Datum)A_0[i];
            else
                d[i] = new Datum(A_0[i]);
        }
        return d;
    }
    internal Datum(object A_0)
    {
        value = A_0;
    }
    internal void SetValue(object A_0)
    {
        value = A_0;
    }

    public byte AsByte()
    {
        // Convert throws OverflowException outside 0..255, for example on 256. It rounds fractions
        // to the nearest even number, so 2.5 gives 2 and 3.5 gives 4.
        return Convert.ToByte(value);
    }
    public object GetValue()
    {
        return value;
    }
    public short AsInt16()
    {
        return Convert.ToInt16(value);
    }
    public ushort AsUInt16()
    {
        return Convert.ToUInt16(value);
    }
    public int AsInt32()
    {
        return Convert.ToInt32(value);
    }
    public uint AsUInt32()
    {
        return Convert.ToUInt32(value);
    }
    public float AsSingle()
    {
        return Convert.ToSingle(value);
    }
    public double AsDouble()
    {
        return Convert.ToDouble(value);
    }
    public override string ToString()
    {
        // A byte array is decoded as text over its whole length. Anything else, including null,
        // goes to Convert.ToString.
        if (value is byte[])
            return BufferDecoder.amt.GetString(value as byte[], 0, (value as byte[]).Length);
        return Convert.ToString(value);
    }
    public byte[] ToBytes()
    {
        if (value is string)
        {
            return BufferDecoder.amt.GetBytes(value as string);
        }
        else if (value is byte[])
        {
            // Returns the held array itself, not a copy.
            return value as byte[];
        }
        else if (value is int[])
        {
            var data = value as int[];
            var ret = new byte[data.Length * 4];
            // BlockCopy counts in bytes, hence Length * 4. It copies the elements' memory as it
            // is, so the result follows the host byte order: int[] {1} gives 01 00 00 00 on a
            // little-endian machine.
            Buffer.BlockCopy(data, 0, ret, 0, ret.Length);
            return ret;
        }
        else if (value is short[])
        {
            var data = value as short[];
            var ret = new byte[data.Length * 2];
            Buffer.BlockCopy(data, 0, ret, 0, ret.Length);
            return ret;
        }
        else if (value is ushort[])
        {
            var data = value as ushort[];
            var ret = new byte[data.Length * 2];
            Buffer.BlockCopy(data, 0, ret, 0, ret.Length);
            return ret;
        }
        else if (value is uint[])
        {
            var data = value as uint[];
            var ret = new byte[data.Length * 4];
            Buffer.BlockCopy(data, 0, ret, 0, ret.Length);
            return ret;
        }
        else if (value is float[])
        {
            var data = value as float[];
            var ret = new byte[data.Length * 4];
            Buffer.BlockCopy(data, 0, ret, 0, ret.Length);
            return ret;
        }
        else if (value is double[])
        {
            var data = value as double[];
            // Eight bytes per double: double[] {1.0, 2.0} gives 16 bytes.
            var ret = new byte[data.Length * 8];
            Buffer.BlockCopy(data, 0, ret, 0, ret.Length);
            return ret;
        }
        // Any other held type gives null, including a single number, a string already covered
        // above aside, null or a long[].
        return null;
    }
    public byte[] ToByteArrayElementwise()
    {
        if (value is byte[])
            return value as byte[];
        else if (value is int[])
        {
            var data = value as int[];
            var len = data.Length;
            var ret = new byte[len];
            for (int i = 0; i < len; ++i)
            {
                // Keeps only the low eight bits: 300 becomes 44 and -1 becomes 255. ToBytes would
                // instead give four bytes for each int.
                ret[i] = (byte)(data[i]);
            }
            return ret;
        }
        else if (value is short[])
        {
            var data = value as short[];
            var len = data.Length;
            var ret = new byte[len];
            for (int i = 0; i < len; ++i)
            {
                ret[i] = (byte)(data[i]);
            }
            return ret;
        }
        else if (value is ushort[])
        {
            var data = value as ushort[];
            var len = data.Length;
            var ret = new byte[len];
            for (int i = 0; i < len; ++i)
            {
                ret[i] = (byte)(data[i]);
            }
            return ret;
        }
        else if (value is uint[])
        {
            var data = value as uint[];
            var len = data.Length;
            var ret = new byte[len];
            for (int i = 0; i < len; ++i)
            {
                ret[i] = (byte)(data[i]);
            }
            return ret;
        }
        else if (value is string)
        {
            return BufferDecoder.amt.GetBytes(value as string);
        }
        // float[], double[], null and any other type give null here.
        return null;
    }
    public short[] ToInt16Array()
    {
        if (value is short[])
            return value as short[];
        if (value is byte[])
        {
            var data = value as byte[];
            // An odd byte count can't form whole 16-bit values, so it gives null. An empty array
            // passes the check and yields an empty result.
            if ((data.Length % 2) == 0)
            {
                int len = data.Length / 2;
                var ret = new short[len];
                int idx = 0;
                for (int i = 0; i < len; ++i)
                {
                    // BitConverter reads in host byte order: bytes {0x34, 0x12} give 0x1234, which
                    // is 4660, on a little-endian machine.
                    var v = BitConverter.ToInt16(data, idx);
                    ret[i] = v;
                    idx += 2;
                }
                return ret;
            }
            else
                return null;
        }
        else if (value is int[])
        {
            var data = value as int[];
            var len = data.Length;
            var ret = new short[len];
            for (int i = 0; i < len; ++i)
            {
                // Truncates to the low 16 bits: 70000 becomes 4464.
                ret[i] = (short)(data[i]);
            }
            return ret;
        }
        else if (value is uint[])
        {
            var data = value as uint[];
            var len = data.Length;
            var ret = new short[len];
            for (int i = 0; i < len; ++i)
            {
                ret[i] = (short)(data[i]);
            }
            return ret;
        }
        else if (value is ushort[])
        {
            var data = value as ushort[];
            var len = data.Length;
            var ret = new short[len];
            for (int i = 0; i < len; ++i)
            {
                // Values above 32767 wrap: 65535 becomes -1.
                ret[i] = (short)(data[i]);
            }
            return ret;
        }
        return null;
    }
    public ushort[] ToUInt16Array()
    {
        if (value is ushort[])
            return value as ushort[];
        if (value is byte[])
        {
            var data = value as byte[];
            if ((data.Length % 2) == 0)
            {
                int len = data.Length / 2;
                var ret = new ushort[len];
                int idx = 0;
                for (int i = 0; i < len; ++i)
                {
                    // Same host-order rule as ToInt16Array: {0xFF, 0xFF} gives 65535.
                    var v = BitConverter.ToUInt16(data, idx);
                    ret[i] = v;
                    idx += 2;
                }
                return ret;
            }
            else
                return null;
        }
        else if (value is int[])
        {
            var data = value as int[];
            var len = data.Length;
            var ret = new ushort[len];
            for (int i = 0; i < len; ++i)
            {
                ret[i] = (ushort)(data[i]);
            }
            return ret;
        }
        else if (value is uint[])
        {
            var data = value as uint[];
            var len = data.Length;
            var ret = new ushort[len];
            for (int i = 0; i < len; ++i)
            {
                ret[i] = (ushort)(data[i]);
            }
            return ret;
        }
        else if (value is short[])
        {
            var data = value as short[];
            var len = data.Length;
            var ret = new ushort[len];
            for (int i = 0; i < len; ++i)
            {
                // Negative values wrap: -1 becomes 65535.
                ret[i] = (ushort)(data[i]);
            }
            return ret;
        }
        return null;
    }
    public int[] ToInt32Array()
    {
        if (value is int[])
            return value as int[];
        if (value is byte[])
        {
            var data = value as byte[];
            // Needs whole groups of four bytes. Ten bytes give null, not two values with a
            // remainder.
            if ((data.Length % 4) == 0)
            {
                int len = data.Length / 4;
                var ret = new int[len];
                int idx = 0;
                for (int i = 0; i < len; ++i)
                {
                    var v = BitConverter.ToInt32(data, idx);
                    ret[i] = v;
                    idx += 4;
                }
                return ret;
            }
            else
                return null;
        }
        else if (value is uint[])
        {
            var data = value as uint[];
            var len = data.Length;
            var ret = new int[len];
            for (int i = 0; i < len; ++i)
            {
                // Keeps the bit pattern, so 4294967295 becomes -1.
                ret[i] = (int)(data[i]);
            }
            return ret;
        }
        else if (value is short[])
        {
            var data = value as short[];
            var len = data.Length;
            var ret = new int[len];
            for (int i = 0; i < len; ++i)
            {
                // Short widens with its sign and ushort without, so short -1 stays -1 while ushort
                // 65535 stays 65535.
                ret[i] = data[i];
            }
            return ret;
        }
        else if (value is ushort[])
        {
            var data = value as ushort[];
            var len = data.Length;
            var ret = new int[len];
            for (int i = 0; i < len; ++i)
            {
                ret[i] = data[i];
            }
            return ret;
        }
        return null;
    }
    public uint[] ToUInt32Array()
    {
        if (value is uint[])
            return value as uint[];
        if (value is byte[])
        {
            var data = value as byte[];
            if ((data.Length % 4) == 0)
            {
                int len = data.Length / 4;
                var ret = new uint[len];
                int idx = 0;
                for (int i = 0; i < len; ++i)
                {
                    var v = BitConverter.ToUInt32(data, idx);
                    ret[i] = v;
                    idx += 4;
                }
                return ret;
            }
            else
                return null;
        }
        else if (value is int[])
        {
            var data = value as int[];
            var len = data.Length;
            var ret = new uint[len];
            for (int i = 0; i < len; ++i)
            {
                // Keeps the bit pattern: -1 becomes 4294967295.
                ret[i] = (uint)(data[i]);
            }
            return ret;
        }
        else if (value is short[])
        {
            var data = value as short[];
            var len = data.Length;
            var ret = new uint[len];
            for (int i = 0; i < len; ++i)
            {
                // The short is sign-extended before the cast, so -1 becomes 4294967295, not 65535.
                ret[i] = (uint)data[i];
            }
            return ret;
        }
        else if (value is ushort[])
        {
            var data = value as ushort[];
            var len = data.Length;
            var ret = new uint[len];
            for (int i = 0; i < len; ++i)
            {
                // Widens without sign, so 65535 stays 65535.
                ret[i] = data[i];
            }
            return ret;
        }
        return null;
    }

    public float[] ToSingleArray()
    {
        if (value is float[])
            return value as float[];
        if (value is byte[])
        {
            var data = value as byte[];
            if ((data.Length % 4) == 0)
            {
                int len = data.Length / 4;
                var ret = new float[len];
                int idx = 0;
                for (int i = 0; i < len; ++i)
                {
                    // Reads IEEE single-precision values in host byte order, four bytes each.
                    var v = BitConverter.ToSingle(data, idx);
                    ret[i] = v;
                    idx += 4;
                }
                return ret;
            }
            else
                return null;
        }
        else if (value is double[])
        {
            var data = value as double[];
            var len = data.Length;
            var ret = new float[len];
            for (int i = 0; i < len; ++i)
            {
                // Rounds to the nearest float. Values beyond the float range become infinity, and
                // precision beyond about seven digits is lost.
                ret[i] = (float)data[i];
            }
            return ret;
        }
        return null;
    }
    public double[] ToDoubleArray()
    {
        if (value is double[])
            return value as double[];
        if (value is byte[])
        {
            var data = value as byte[];
            // A double needs eight bytes, so a length such as 12 gives null.
            if ((data.Length % 8) == 0)
            {
                int len = data.Length / 8;
                var ret = new double[len];
                int idx = 0;
                for (int i = 0; i < len; ++i)
                {
                    var v = BitConverter.ToDouble(data, idx);
                    ret[i] = v;
                    idx += 8;
                }
                return ret;
            }
            else
                return null;
        }
        else if (value is float[])
        {
            var data = value as float[];
            var len = data.Length;
            var ret = new double[len];
            for (int i = 0; i < len; ++i)
            {
                // Widening from float to double keeps every value exactly.
                ret[i] = data[i];
            }
            return ret;
        }
        return null;
    }
}
