/*
 * Holds one boxed object and converts it on demand into a scalar number, text, raw bytes or a
 * typed numeric array. Scalar getters go through Convert. Text goes through
 * StreamHelper.TextEncoding. Array getters either hand back the held array when its type already
 * matches, convert element by element with C# casts, or rebuild the values from a byte[] with
 * BitConverter in the machine's byte order. Types a getter does not handle give null rather than
 * an exception. WrapMany builds wrapper arrays from mixed arguments, and SetValue swaps the held
 * object in place.
 */
using System;

/// <summary>
/// As a struct, each copy carries its own reference: SetValue on a copy does not change the
/// original, though both may point at the same array.
/// </summary>
internal struct ValueWrapper
{
    private object value;

    internal ValueWrapper(object value)
    {
        this.value = value;
    }

    /// <summary>
    /// Throws on a null array at values.Length, and passing a bare null to the params argument
    /// produces exactly such a null array. Null elements are wrapped as empty wrappers.
    /// </summary>
    internal static ValueWrapper[] WrapMany(params object[] values)
    {
        ValueWrapper[] result = new ValueWrapper[values.Length];
        // A boxed ValueWrapper is unboxed instead of wrapped again, so the result never nests a
        // wrapper inside another.
        for (int i = 0; i < values.Length; ++i)
            if (!(values[i] is ValueWrapper))
                result[i] = new ValueWrapper(values[i]);
            else
                result[i] = (ValueWrapper)values[i];
        return result;
    }

    internal void SetValue(object value)
    {
        this.value = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public object Value()
    {
        return value;
    }

    /// <summary>
    /// The scalar getters share Convert's rules: a null value gives 0, a double is rounded to even
    /// (3.7 gives 4, 2.5 gives 2), and out-of-range or unparsable values throw.
    /// </summary>
    public byte AsByte()
    {
        return Convert.ToByte(value);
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
        // A byte[] is decoded as text; any other value, null included, goes through
        // Convert.ToString, which gives an empty string for null.
        if ((value as byte[]) != null)
            return StreamHelper.TextEncoding.GetString((value as byte[]));

        return Convert.ToString(value);
    }

    /// <summary>
    /// Array inputs are copied as raw memory, so the result holds the machine's byte order and its
    /// length is the element count times the element size. For example, int[] {1} gives 4 bytes,
    /// which are 01 00 00 00 on a little-endian machine.
    /// </summary>
    public byte[] GetBytes()
    {
        if (value is float[])
        {
            float[] fs = value as float[];
            byte[] result = new byte[fs.Length * 4];

            // BlockCopy counts in bytes, so result.Length here is the full byte size, not the
            // element count.
            Buffer.BlockCopy(fs, 0, result, 0, result.Length);
            return result;
        }

        if (value is string)
        {
            return StreamHelper.TextEncoding.GetBytes(value as string);
        }

        if (value is short[])
        {
            short[] sh = value as short[];
            byte[] result = new byte[sh.Length * 2];

            Buffer.BlockCopy(sh, 0, result, 0, result.Length);
            return result;
        }

        if (value is ushort[])
        {
            ushort[] us = value as ushort[];
            byte[] result = new byte[us.Length * 2];

            Buffer.BlockCopy(us, 0, result, 0, result.Length);
            return result;
        }

        if (value is int[])
        {
            int[] i = value as int[];
            byte[] result = new byte[i.Length * 4];

            Buffer.BlockCopy(i, 0, result, 0, result.Length);
            return result;
        }

        if (value is uint[])
        {
            uint[] ui = value as uint[];
            byte[] result = new byte[ui.Length * 4];

            Buffer.BlockCopy(ui, 0, result, 0, result.Length);
            return result;
        }

        if (value is double[])
        {
            double[] d = value as double[];
            byte[] result = new byte[d.Length * 8];

            Buffer.BlockCopy(d, 0, result, 0, result.Length);
            return result;
        }

        // The type checks above already rule out null, so this test only separates null from the
        // byte[] case.
        if (value == null)
            return null;

        // The held byte[] is returned itself, not copied, so a caller's edits show through this
        // wrapper.
        if (value is byte[])
            return value as byte[];

        // Boxed scalars such as an int or a double, and any other array type, give null here.
        return null;
    }

    /// <summary>
    /// Unlike GetBytes, this emits exactly one byte per element by casting. In the default
    /// unchecked context, a short of 300 becomes 44, because only the low 8 bits survive.
    /// </summary>
    public byte[] GetBytesNarrow()
    {
        if (value == null)
            return null;

        if (value is byte[])
            return value as byte[];

        if (value is string)
        {
            return StreamHelper.TextEncoding.GetBytes(value as string);
        }

        if (value is short[])
        {
            short[] sh = value as short[];
            byte[] b = new byte[sh.Length];

            for (int i = 0; i < sh.Length; ++i)
            {
                b[i] = (byte)sh[i];
            }

            return b;
        }

        if (value is ushort[])
        {
            ushort[] sh = value as ushort[];
            byte[] b = new byte[sh.Length];

            for (int i = 0; i < sh.Length; ++i)
            {
                b[i] = (byte)sh[i];
            }

            return b;
        }

        if (value is int[])
        {
            int[] sh = value as int[];
            byte[] b = new byte[sh.Length];

            for (int i = 0; i < sh.Length; ++i)
            {
                b[i] = (byte)sh[i];
            }

            return b;
        }

        if (value is uint[])
        {
            uint[] sh = value as uint[];
            byte[] b = new byte[sh.Length];

            for (int i = 0; i < sh.Length; ++i)
            {
                b[i] = (byte)sh[i];
            }

            return b;
        }

        return null;
    }

    /// <summary>
    /// Arrays of the matching type are returned by reference. The other integer arrays are cast
    /// element by element: a ushort of 65535 becomes -1, and an int of 70000 keeps its low 16 bits,
    /// giving 4464.
    /// </summary>
    public short[] AsInt16Array()
    {
        if (value == null)
            return null;

        if (value is short[])
        {
            return value as short[];
        }

        if (value is ushort[])
        {
            ushort[] us = value as ushort[];
            short[] s = new short[us.Length];

            for (int i = 0; i < us.Length; ++i)
            {
                s[i] = (short)us[i];
            }

            return s;
        }

        if (value is int[])
        {
            int[] c = value as int[];
            short[] s = new short[c.Length];

            for (int i = 0; i < c.Length; ++i)
            {
                s[i] = (short)c[i];
            }

            return s;
        }

        if (value is uint[])
        {
            uint[] c = value as uint[];
            short[] s = new short[c.Length];

            for (int i = 0; i < c.Length; ++i)
            {
                s[i] = (short)c[i];
            }

            return s;
        }

        // Every two bytes make one element, so an odd length cannot be split and gives null.
        if (value is byte[])
        {
            byte[] b = value as byte[];

            if (b.Length % 2 != 0)
                return null;

            int natural = b.Length / 2;
            short[] n = new short[natural];

            for (int i = 0, j = 0; i < natural; ++i, j += 2)
            {
                // BitConverter reads in machine order. On little-endian hardware, bytes {0x01,
                // 0x00, 0xFF, 0xFF} give {1, -1}.
                short val = BitConverter.ToInt16(b, j);
                n[i] = val;
            }

            return n;
        }

        return null;
    }

    public ushort[] AsUInt16Array()
    {
        if (value == null)
            return null;

        if (value is ushort[])
        {
            return value as ushort[];
        }

        // A negative short wraps on the cast: -1 becomes 65535.
        if (value is short[])
        {
            short[] s = value as short[];
            ushort[] u = new ushort[s.Length];

            for (int i = 0; i < s.Length; ++i)
            {
                u[i] = (ushort)s[i];
            }

            return u;
        }

        if (value is int[])
        {
            int[] c = value as int[];
            ushort[] u = new ushort[c.Length];

            for (int i = 0; i < c.Length; ++i)
            {
                u[i] = (ushort)c[i];
            }

            return u;
        }

        if (value is uint[])
        {
            uint[] c = value as uint[];
            ushort[] u = new ushort[c.Length];

            for (int i = 0; i < c.Length; ++i)
            {
                u[i] = (ushort)c[i];
            }

            return u;
        }

        if (value is byte[])
        {
            byte[] b = value as byte[];

            if (b.Length % 2 != 0)
                return null;

            int natural = b.Length / 2;
            ushort[] n = new ushort[natural];

            for (int i = 0, j = 0; i < natural; ++i, j += 2)
            {
                ushort val = BitConverter.ToUInt16(b, j);
                n[i] = val;
            }

            return n;
        }

        return null;
    }

    /// <summary>
    /// short and ushort values widen exactly. Float, double and other arrays are not handled and
    /// fall through to null.
    /// </summary>
    public int[] AsInt32Array()
    {
        if (value == null)
            return null;

        if (value is int[])
        {
            return value as int[];
        }

        if (value is short[])
        {
            short[] s = value as short[];
            int[] i = new int[s.Length];

            for (int j = 0; j < s.Length; ++j)
            {
                i[j] = s[j];
            }

            return i;
        }

        if (value is ushort[])
        {
            ushort[] us = value as ushort[];
            int[] i = new int[us.Length];

            for (int j = 0; j < us.Length; ++j)
            {
                i[j] = us[j];
            }

            return i;
        }

        if (value is uint[])
        {
            uint[] c = value as uint[];
            int[] i = new int[c.Length];

            for (int j = 0; j < c.Length; ++j)
            {
                // A uint above int.MaxValue turns negative: 4294967295 becomes -1.
                i[j] = (int)c[j];
            }

            return i;
        }

        if (value is byte[])
        {
            byte[] b = value as byte[];

            // A byte[] is accepted only when its length is a multiple of 4. For example, 8 bytes
            // give 2 ints, and 6 bytes give null.
            if (b.Length % 4 != 0)
                return null;

            int natural = b.Length / 4;
            int[] n = new int[natural];

            for (int i = 0, j = 0; i < natural; ++i, j += 4)
            {
                int val = BitConverter.ToInt32(b, j);
                n[i] = val;
            }

            return n;
        }

        return null;
    }

    public uint[] AsUInt32Array()
    {
        if (value == null)
            return null;

        if (value is uint[])
        {
            return value as uint[];
        }

        if (value is short[])
        {
            short[] s = value as short[];
            uint[] u = new uint[s.Length];

            for (int i = 0; i < s.Length; ++i)
            {
                // A short is sign-extended before the cast, so -1 becomes 4294967295, not 65535.
                u[i] = (uint)s[i];
            }

            return u;
        }

        if (value is ushort[])
        {
            ushort[] us = value as ushort[];
            uint[] u = new uint[us.Length];

            for (int i = 0; i < us.Length; ++i)
            {
                u[i] = us[i];
            }

            return u;
        }

        if (value is int[])
        {
            int[] i = value as int[];
            uint[] u = new uint[i.Length];

            for (int j = 0; j < i.Length; ++j)
            {
                u[j] = (uint)i[j];
            }

            return u;
        }

        if (value is byte[])
        {
            byte[] b = value as byte[];

            if (b.Length % 4 != 0)
                return null;

            int natural = b.Length / 4;
            uint[] n = new uint[natural];

            for (int i = 0, j = 0; i < natural; ++i, j += 4)
            {
                uint val = BitConverter.ToUInt32(b, j);
                n[i] = val;
            }

            return n;
        }

        return null;
    }

    /// <summary>
    /// Only float, double and byte[] are accepted. Integer arrays give null here even though the
    /// other getters convert between them.
    /// </summary>
    public float[] AsSingleArray()
    {
        if (value == null)
            return null;

        if (value is float[])
        {
            return value as float[];
        }

        if (value is double[])
        {
            double[] d = value as double[];
            float[] f = new float[d.Length];

            for (int i = 0; i < d.Length; ++i)
            {
                // Narrowing loses precision beyond about seven significant digits, and doubles
                // beyond float's range become infinity.
                f[i] = (float)d[i];
            }

            return f;
        }

        if (value is byte[])
        {
            byte[] b = value as byte[];

            // Each group of 4 bytes is read as one IEEE single, so the length must divide by 4.
            if (b.Length % 4 != 0)
                return null;

            int natural = b.Length / 4;
            float[] n = new float[natural];

            for (int i = 0, j = 0; i < natural; ++i, j += 4)
            {
                float val = BitConverter.ToSingle(b, j);
                n[i] = val;
            }

            return n;
        }

        return null;
    }

    /// <summary>
    /// Float values widen to double exactly, and a byte[] must have a length divisible by 8.
    /// Integer arrays are not converted and give null.
    /// </summary>
    public double[] AsDoubleArray()
    {
        if (value == null)
            return null;

        if (value is double[])
        {
            return value as double[];
        }

        if (value is float[])
        {
            float[] f = value as float[];
            double[] d = new double[f.Length];

            for (int i = 0; i < f.Length; ++i)
            {
                d[i] = f[i];
            }

            return d;
        }

        if (value is byte[])
        {
            byte[] b = value as byte[];

            if (b.Length % 8 != 0)
                return null;

            int natural = b.Length / 8;
            double[] n = new double[natural];

            for (int i = 0, j = 0; i < natural; ++i, j += 8)
            {
                double val = BitConverter.ToDouble(b, j);
                n[i] = val;
            }

            return n;
        }

        return null;
    }
}
